/*
 * Evaluates quadratic and cubic Bézier curves in 2D at a parameter time, computing each coordinate
 * from the Bernstein weights of its points.
 */
using UnityEngine;

namespace Assets.Game.Scripts.Utils
{
    internal class BezierCurve
    {
        //Quadratic
        public static Vector2 Quadratic(float time, Vector2 start, Vector2 end, Vector2 controlPoint)
        {
            // The weights are (1-t)², 2t(1-t) and t², so time 0.5 gives 0.25·start +
            // 0.5·controlPoint + 0.25·end. Time is not clamped, so values outside 0 to 1
            // extrapolate past the endpoints.
            float inverseTime = 1f - time;
            float inverseTimeSquared = inverseTime * inverseTime;

            return new Vector2(
                start.x * inverseTimeSquared +
                controlPoint.x * 2f * time * inverseTime +
                end.x * time * time,
                
                    start.y * inverseTimeSquared +
                    controlPoint.y * 2f * time * inverseTime +
                    end.y * time * time);
        }

        //Cubic
        public static Vector2 Cubic(float time, Vector2 start, Vector2 startControlPoint, Vector2 end, Vector2 endControlPoint)
        {
            // Arguments come as start, its control point, end, then the end's control point, which
            // is not curve order. The weights are (1-t)³, 3t(1-t)², 3t²(1-t) and t³, so time 0
            // returns start and time 1 returns end.
            float inverseTime = 1f - time;
            float inverseTimeSquared = inverseTime * inverseTime;
            float timeSquared = time * time;

            return new Vector2(
                start.x * inverseTimeSquared * inverseTime +
                startControlPoint.x * 3f * inverseTimeSquared * time +
                endControlPoint.x * 3f * timeSquared * inverseTime +
                end.x * timeSquared * time,
                
                    start.y * inverseTimeSquared * inverseTime +
                    startControlPoint.y * 3f * inverseTimeSquared * time +
                    endControlPoint.y * 3f * timeSquared * inverseTime +
                    end.y * timeSquared * time);
        }
    }
}
