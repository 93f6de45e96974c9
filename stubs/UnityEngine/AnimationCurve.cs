// Stand-in of UnityEngine.AnimationCurve: a piecewise linear curve through its keys.
using System;

namespace UnityEngine
{
    [Serializable]
    public class AnimationCurve
    {
        /// <summary>
        /// A new curve here already runs from (0,0) to (1,1), while Unity's parameterless
        /// AnimationCurve has no keys.
        /// </summary>
        public float[] times = { 0f, 1f };
        public float[] values = { 0f, 1f };

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve { times = new[] { timeStart, timeEnd }, values = new[] { valueStart, valueEnd } };
        }

        public float Evaluate(float time)
        {
            if (time <= times[0]) return values[0];
            for (int i = 1; i < times.Length; i++)
            {
                if (time <= times[i])
                {
                    float t = (time - times[i - 1]) / (times[i] - times[i - 1]);
                    return values[i - 1] + (values[i] - values[i - 1]) * t;
                }
            }
            return values[values.Length - 1];
        }
    }
}
