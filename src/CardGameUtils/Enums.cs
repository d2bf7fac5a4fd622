/*
 * Card suits and card kinds, each with None as zero; the face cards carry the rank values 11 to
 * 13.
 */
namespace Assets.CardGameUtils
{
    public enum CardSuit
    {
        None = 0,
        Clubs = 1,
        Diamonds = 2,
        Spades = 3,
        Hearts = 4
    }

    public enum CardType
    {
        None = 0,
        Number = 1,
        Jack = 11,
        Queen = 12,
        King = 13
    }
}
