/*
 * Holds inspector-assigned prefab references for eight lobby room types and returns the one whose
 * field matches a given room name.
 */
using System;
using UnityEngine;

namespace Assets.Game.Scripts.Views.HomeViews
{
    [Serializable]
    internal class LobbyItemPrefabsVO
    {
        public GameObject Beyzade;
        public GameObject Caylakzade;
        public GameObject Hanzade;
        public GameObject Galberel;
        public GameObject Sehzade;
        public GameObject SeriSalon;
        public GameObject Sultanzade;
        public GameObject Ustazade;

        /// <summary>
        /// Matching ignores letter case, so "SeriSalon" and "serisalon" both return SeriSalon. An
        /// unknown name returns null, and a null name throws at ToLower.
        /// </summary>
        public GameObject GetByName(string name)
        {
            name = name.ToLower();
            switch (name)
            {
                case "beyzade":
                    return Beyzade;
                case "caylakzade":
                    return Caylakzade;
                case "hanzade":
                    return Hanzade;
                case "galberel":
                    return Galberel;
                case "sehzade":
                    return Sehzade;
                case "serisalon":
                    return SeriSalon;
                case "sultanzade":
                    return Sultanzade;
                case "ustazade":
                    return Ustazade;
                default:
                    return null;
            }
        }
    }
}
