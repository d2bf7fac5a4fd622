/*
 * Builds an IPluralRule for a given CultureInfo.
 */
using System.Globalization;

namespace Assets.NGettext.Plural
{
    public interface IPluralRuleGenerator
    {
        IPluralRule CreateRule(CultureInfo cultureInfo);
    }
}
