/*
 * Function form of IPluralRule.Evaluate: maps a count to a plural form index.
 */
namespace Assets.NGettext.Plural
{
    public delegate int PluralRuleEvaluatorDelegate(long number);
}
