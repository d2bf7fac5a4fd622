/*
 * Holds a single Inspector-set RawImage for a user's profile picture.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.Scripts.Views.IngameViews
{
    class NotificationUserItemView : MonoBehaviour
    {
        public RawImage ProfilePicture;
    }
}
