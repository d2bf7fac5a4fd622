namespace Assets.Pisti.Scripts.Models.VOs
{
    /// <summary>
    /// A deal ("$SS"), or the state of a game already running ("$SHG"). Card arrays hold card
    /// values; Scores holds seat 1's (team 1/3's) score first and seat 2's (team 2/4's) second.
    /// </summary>
    internal class GameDetailsVO
    {
        public bool FirstTime;
        public int[] Scores;
        public int RemainingCards;
        public int LastCard;
        public int[] OwnCards;
        public int[] DeskCards;
        public bool FirstCardsTaken;
        public int NextSlot;
    }
}
