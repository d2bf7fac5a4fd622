/*
 * Pisti game state: the game details plus hidden cards and their sprites.
 */
using Assets.CardGameUtils;
using Assets.Pisti.Scripts.Models.VOs;
using UnityEngine;
namespace Assets.Pisti.Scripts.Models.Interfaces
{
    internal interface IPistiModel
    {
        GameDetailsVO GameDetails { get; set; }
        Card[] HiddenCards { get; set; }
        Sprite[] HiddenCardSprites { get; set; }
    }
}
