/*
 * A rule generator that also accepts plural rule text through SetPluralRuleText.
 */
namespace Assets.NGettext.Plural
{
    public interface IPluralRuleTextParser : IPluralRuleGenerator
    {
        void SetPluralRuleText(string pluralRuleText);
    }
}
