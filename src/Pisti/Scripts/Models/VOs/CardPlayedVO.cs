namespace Assets.Pisti.Scripts.Models.VOs
{
    /// <summary>
    /// One card played ("$TC"): who played which card, whose turn is next, the player's (team's)
    /// score, and whether the table was taken.
    /// </summary>
    internal class CardPlayedVO
    {
        public int Slot;
        public int Card;
        public int NextSlot;
        public int Score;
        public bool SweepCards;
        public bool IsPisti;
        public int LastWinner;
    }
}
