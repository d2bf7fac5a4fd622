/*
 * A plural rule: NumPlurals forms, and Evaluate maps a count to a form index.
 */
namespace Assets.NGettext.Plural
{
    public interface IPluralRule
    {
        int NumPlurals { get; }

        int Evaluate(long number);
    }
}
