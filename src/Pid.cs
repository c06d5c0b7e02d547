/*
 * Generic PID controller whose subclasses define how the error is measured and how the clamped
 * output is stored. Update accumulates the error over time, compares it with the previous step's
 * error, sums the three weighted terms, clamps the sum to min and max and returns the stored
 * value.
 */
using UnityEngine;

[System.Serializable]
public abstract class PidCore<T>
{
    public float kp;
    public float ki;
    public float kd;
    [HideInInspector]
    public T target;
    [HideInInspector]
    public T value;
    public float min = float.NegativeInfinity, max = float.PositiveInfinity;

    /// <summary>
    /// Running integral of error; it is never reset, so it carries over between calls.
    /// </summary>
    private float totalError;
    private float prevError;

    public abstract float GetError(T current);

    public abstract void SetValue(float f);

    public T Update(T current, float dt)
    {
        float error = GetError(current);
        totalError += error * dt;
        // Change from the last step over dt; on the first call the previous error is zero.
        float derivative = (prevError - error) / dt;

        float pOutput = error * kp;
        float iOutput = totalError * ki;
        // Negating restores error growth per second: previous error 1, error 3 and dt 0.5 give a
        // derivative of -4 and a D output of 4·kd.
        float dOutput = -derivative * kd;

        prevError = error;

        SetValue(Mathf.Clamp(pOutput + iOutput + dOutput, min, max));
        return value;
    }
}

[System.Serializable]
public class Pid : PidCore<float>
{
    public override float GetError(float current)
    {
        // Positive when the current value is above the target.
        return current - target;
    }

    public override void SetValue(float f)
    {
        value = f;
    }
}
