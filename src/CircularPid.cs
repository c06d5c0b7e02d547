/*
 * PID controller for a value that wraps around, such as an angle between circleMin and circleMax,
 * measuring error along the shorter way round.
 */
using UnityEngine;

[System.Serializable]
public class CircularPid : PidCore<float>
{
    public float circleMin;
    public float circleMax;
    float circleSize { get { return circleMax - circleMin; } }

    public override float GetError(float current)
    {
        // With range 0–360, target 10 and current 350: a = 20 and b = 700 % 360 = 340, so the
        // error is +20, the short way through the wrap.
        float a = circleMax - current + (target - circleMin);
        a %= circleSize;
        float b = circleMax - target + (current - circleMin);
        b %= circleSize;
        if (a < b)
        {
            return a;
        }
        else
        {
            return -b;
        }
    }

    public override void SetValue(float f)
    {
        value = f;
    }
}
