/*
 * A plain holder for the current game's details and its hidden cards with their sprites, shared
 * through IPistiModel.
 */
using Assets.CardGameUtils;
using Assets.Pisti.Scripts.Models.Interfaces;
using Assets.Pisti.Scripts.Models.VOs;
using UnityEngine;

namespace Assets.Pisti.Scripts.Models
{
    internal class PistiModel : IPistiModel
    {
        /// <summary>
        /// Replaced on every deal or game-state message.
        /// </summary>
        public GameDetailsVO GameDetails { get; set; }
        public Card[] HiddenCards { get; set; }
        public Sprite[] HiddenCardSprites { get; set; }
    }
}
