/*
 * Serializable float interval with an easing curve, used to map a 0..1 value into the interval or
 * to pick random values within it.
 */
using UnityEngine;

[System.Serializable]
public class FloatRange
{
    public float min = 0f;
    public float max = 1f;
    public AnimationCurve curve = AnimationCurve.Linear(0, 0, 1, 1);

    public FloatRange(){}

    public FloatRange(float min, float max)
    {
        this.min = min;
        this.max = max;
    }

    public float Lerp(float t){
        // Mathf.Lerp clamps its parameter, so curve outputs outside 0..1 stay at min or max; with
        // 0..10 and the default curve, Lerp(0.3) gives 3.
        return Mathf.Lerp(min, max, curve.Evaluate(t));
    }

    public float InverseLerp(float t){
        // The curve is not applied here; for 0..10, InverseLerp(3) gives 0.3, and values outside
        // the interval clamp to 0 or 1.
        return Mathf.InverseLerp(min, max, t);
    }

    public float Random(){
        return UnityEngine.Random.Range(min, max);
    }

    public float RandomLerp(){
        return Lerp(UnityEngine.Random.Range(0f, 1f));
    }

    public float Random(System.Random random){
        // NextDouble is in [0,1), so the result never reaches max; for 2..4 with 0.25 drawn, the
        // result is 2.5.
        return min + (float) random.NextDouble() * (max - min);
    }

}
