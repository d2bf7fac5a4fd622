/*
 * Loads translations into an NGettext Catalog passed by the caller.
 */
using NGettext;
namespace Assets.NGettext.Loaders
{
    public interface ILoader
    {
        void Load(Catalog catalog);
    }
}
