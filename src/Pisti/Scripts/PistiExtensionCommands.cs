/*
 * Named string constants for five command codes, letting other code refer to each by name instead
 * of repeating the literal.
 */
using JetBrains.Annotations;

namespace Assets.Pisti.Scripts
{
    internal class PistiExtensionCommands
    {
        public const string GetScoreboard = "$GST";
        public const string SetFirstCards = "$SS";
        public const string SetNextPlayer = "$SNP";
        public const string PlayedCard = "$TC";
        public const string SetHalfGame = "$SHG";
    }
}
