/*
 * Lets the player spin the wheel by dragging. A press is accepted only once a result index has
 * been set and no spin is running; while held, pointer movement rotates the wheel, and release
 * starts a six-second eased spin that stops on the angle for that index. The three signals report
 * the press, the start of the spin and its end to a listener.
 */
using DG.Tweening;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.EventSystems;
using Assets.StrangeIoC.scripts.strange.extensions.signal.impl;

namespace Assets.Game.Scripts.Views.FortuneWheelViews
{
    internal class FortuneWheelWheelView : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public Signal OnInteracted = new Signal();
        public Signal OnTurnStarted = new Signal();
        public Signal OnTurnEnded = new Signal();
        public int Index = -1;
        public int Reward = -1;
        private Vector3 _startRotation = Vector3.zero;
        private Vector3 _startMousePosition = Vector3.zero;
        private bool _down;
        private bool _rotationStarted;
        /// <summary>
        /// Final z angle for each result index; the table has 14 entries, so Index must be 0 to 13
        /// when Turn runs.
        /// </summary>
        private static readonly float[] RotationByIndex = { 252.4f, 6f, 180f, 227.2f, 88.5f, 110.09f, 158.2f, 63.7f, 196.3f, 39.1f, 348.5f, 275.5f, 300f, 324.6f };

        public void OnPointerDown(PointerEventData eventData)
        {
            _down = Index > -1 && !_rotationStarted;
            if (!_down)
                return;
            _rotationStarted = true;
            _startMousePosition = Input.mousePosition;
            _startRotation = transform.rotation.eulerAngles;
            OnInteracted.Dispatch();
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (_down && _rotationStarted)
                Turn();
            _down = false;
        }

        private void Turn()
        {
            OnTurnStarted.Dispatch();
            // Adding -1800 gives five full turns before the target angle, and FastBeyond360 keeps
            // those turns instead of taking the shortest path; for index 1 the end value is -1794.
            transform.DORotate(new Vector3(0.0f, 0.0f, -1800f + RotationByIndex[Index]), 6f, RotateMode.FastBeyond360).SetEase(Ease.OutCubic).OnComplete((() =>
            {
                _rotationStarted = false;
                OnTurnEnded.Dispatch();
            }));
            // Clearing Index blocks further presses until a new result is set.
            Index = -1;
            Reward = -1;
        }

        [UsedImplicitly]
        private void Update()
        {
            if (!_down)
                return;
            var delta = Input.mousePosition - _startMousePosition;
            // Returns when the drag is leftward or still while moving up; a mainly rightward drag
            // then turns the wheel clockwise by half the x distance, and any other drag turns it
            // by half the y distance. A drag of (40, 10) lowers z by 20.
            if (delta.x <= 0.0 && delta.y >= 0.0)
                return;
            var angles = transform.eulerAngles;
            if (delta.x > 0.0 && Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
                angles.z = _startRotation.z + delta.x / 2f * -1f;
            else
                angles.z = _startRotation.z + delta.y / 2f;
            transform.rotation = Quaternion.Euler(angles);
        }
    }
}
