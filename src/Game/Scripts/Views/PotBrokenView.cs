/*
 * Plays a pot-breaking effect. The whole pot image fades out over 2 s after a 1 s delay, while the
 * broken image fades in over 0.5 s after the same delay. A burst of particles from random prefabs
 * then flies along random cubic Bezier paths inside ParticleContainer. AnimationCompletedSignal
 * fires at 2.6 s. Data is not read here and is only carried for whoever handles the signal.
 */
using DG.Tweening;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Assets.Game.Scripts.Utils;
using Assets.StrangeIoC.scripts.strange.extensions.signal.impl;
using Sfs2X.Entities.Data;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;

namespace Assets.Game.Scripts.Views
{
    class PotBrokenView : View
    {
        [HideInInspector]
        public ISFSObject Data;

        public Image PotImage;
        public Image PotBrokenImage;

        [Header("Particles")]
        public RectTransform ParticleContainer;
        public GameObject[] ParticlePrefabs;

        [HideInInspector]
        public Signal AnimationCompletedSignal = new Signal();

        public void Animate(int particleCount)
        {
            PotImage.color = new Color(1, 1, 1, 1);
            PotImage.gameObject.SetActive(true);

            PotImage.DOFade(0, 2).SetDelay(1);

            PotBrokenImage.color = new Color(1, 1, 1, 0);
            PotBrokenImage.gameObject.SetActive(true);

            PotBrokenImage.DOFade(1, 0.5f).SetDelay(1);

            for (int i = 0; i < particleCount; i++)
            {
                // Launch time is 1.5 s ± 0.3, so between 1.2 and 1.8 s, just after the broken
                // image appears.
                float delay = 1.5f + UnityEngine.Random.Range(-0.3f, 0.3f);

                GameObject go = Instantiate(ParticlePrefabs[UnityEngine.Random.Range(0, ParticlePrefabs.Length)]);
                RectTransform rect = go.GetComponent<RectTransform>();
                Image image = go.GetComponent<Image>();

                // worldPositionStays false keeps local values, so anchoredPosition below is
                // measured in the container's space.
                rect.SetParent(ParticleContainer, false);

                // Every path starts at the container origin with its first control point 100 units
                // straight up, so particles pop upward first.
                Vector2 point0 = Vector2.zero;
                Vector2 point1 = Vector2.zero;
                point1.y += 100;

                Vector2 point2 = Vector2.zero;
                Vector2 point3 = Vector2.zero;

                // Rerolls the end point until it is at least 150 units from the origin; because
                // point2 starts at zero, the loop always runs once. A negative y (int range
                // −300…199) puts x at ±270 plus −70…69 jitter, sending low particles to the sides.
                // Example: y = −120, side −1, jitter 30 gives x = −240, distance ≈ 268, accepted.
                while (Vector2.Distance(Vector2.zero, point2) < 150)
                {
                    point2.y = UnityEngine.Random.Range(-300, 200);
                    point2.x = point2.y < 0 ? 270 * (UnityEngine.Random.Range(0, 2) == 0 ? -1 : 1) + UnityEngine.Random.Range(-70, 70) : UnityEngine.Random.Range(-370, 370);
                }

                // The last control point sits 100 above the end point, so the curve arrives from
                // above.
                point3 = new Vector2(point2.x, point2.y);
                point3.y += 100;

                // Drives normalized time 0→1 over 0.8 s through the Bezier, then destroys the
                // particle.
                DOVirtual.Float(0, 1, 0.8f, (float time) =>
                {
                    rect.anchoredPosition = BezierCurve.Cubic(time, point0, point1, point2, point3);
                }).OnComplete(() =>
                {
                    DestroyImmediate(go);
                }).SetDelay(delay);

                rect.DOLocalRotate(new Vector3(0, 0, UnityEngine.Random.Range(0, 180)), 0.8f, RotateMode.FastBeyond360).SetDelay(delay);

                image.color = new Color(1, 1, 1, 0);
                // Fades in over 0.1 s at launch and out over the last 0.4 s of the 0.8 s flight.
                image.DOFade(1, 0.1f).SetDelay(delay);
                image.DOFade(0, 0.4f).SetDelay(delay + 0.4f);
            }

            // 2.6 s equals the latest launch (1.8 s) plus the 0.8 s flight, so every particle is
            // gone when the signal fires.
            DOVirtual.DelayedCall(2.6f, () =>
            {
                AnimationCompletedSignal.Dispatch();
            });
        }
    }
}
