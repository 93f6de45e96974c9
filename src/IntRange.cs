/*
 * Serializable integer interval with an easing curve, used for inclusive containment tests, curve
 * mapping and random picks.
 */
using UnityEngine;

[System.Serializable]
public class IntRange
{
    public int min = 0;
    public int max = 100;
    public AnimationCurve curve = AnimationCurve.Linear(0, 0, 1, 1);

    public IntRange() {}

    public IntRange(int min, int max)
    {
        this.min = min;
        this.max = max;
    }

    public bool Contains(int value){
        // Both ends are inclusive, so 0..100 contains 100.
        return value >= min && value <= max;
    }

    public int Lerp(float t){
        // The curve result is clamped to 0..1, then rounded; with 0..100, t = 0.505 gives 50.5,
        // which rounds to the even 50.
        return Mathf.RoundToInt(Mathf.Lerp(min, max, curve.Evaluate(t)));
    }

    public int Random(){
        // The integer overload of Random.Range excludes max, so 0..100 yields 0 to 99.
        return UnityEngine.Random.Range(min, max);
    }

    public int RandomLerp(){
        return Lerp(UnityEngine.Random.Range(0f, 1f));
    }

    public int Random(System.Random random){
        // Next also excludes max and throws if min exceeds max.
        return random.Next(min, max);
    }

}
