/*
 * Pointer events a card view tells apart: down, up, enter and exit.
 */
using UnityEngine;

namespace Assets.Pisti.Scripts.Views
{
    public enum CardViewPointerEventType
    {
        Down = 0,
        Up = 1,
        Enter = 2,
        Exit = 3
    }
}
