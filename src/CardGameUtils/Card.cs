using System;

namespace Assets.CardGameUtils
{
    /// <summary>
    /// A card as the server sends it: Value = (Suit - 1) * 13 + Rank, 1 to 52. Value 0 is a
    /// face-down card, with no suit and rank 0.
    /// </summary>
    [Serializable]
    internal class Card
    {
        public int Value;

        public CardSuit Suit
        {
            get { return Value > 0 ? (CardSuit) ((Value - 1) / 13 + 1) : CardSuit.None; }
        }

        /// <summary>
        /// 1 to 13, the face cards carrying the values of CardType.
        /// </summary>
        public int Rank
        {
            get { return Value > 0 ? (Value - 1) % 13 + 1 : 0; }
        }
    }
}
