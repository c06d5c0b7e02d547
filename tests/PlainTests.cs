/*
 * Checks parts that run without a scene, each against exact numbers: Fade on a lone object, the
 * Pid controllers, LinearCurve and the noise generators.
 */
using ProcedualNoise;
using TMPro;
using UnityEngine;
using Xunit;

public class PlainTests
{
    [Fact]
    public void FadeOutClearsAndFadeInRestoresEachGraphicsDesignedAlpha()
    {
        Play.Clear();
        var obj = new GameObject("Message");
        TextMeshProUGUI text = obj.AddComponent<TextMeshProUGUI>();
        text.color = new Color(1, 1, 1, 0.5f);
        Fade fade = obj.AddComponent<Fade>();
        // The fade runs for 30 frames of 0.02 seconds each. Alpha must reach 0 and then come back
        // to the designed 0.5, not to 1.
        fade.fadeSpeed = 2;
        fade.FadeOut();
        Play.Run(30);
        Assert.Equal(0, text.color.a);
        fade.FadeIn();
        Play.Run(30);
        Assert.Equal(0.5f, text.color.a);
    }

    [Fact]
    public void PidAddsProportionalIntegralAndDerivativeWithinItsClampAndCircularPidTakesTheShortWay()
    {
        // kp 2 times the gap of 2 between input 3 and target 1 gives 4.
        Assert.Equal(4, new Pid { kp = 2, target = 1 }.Update(3, 0.5f));
        var integral = new Pid { ki = 1, target = 1 };
        integral.Update(3, 0.5f);
        // With ki 1, the gap of 2 is summed over two steps of 0.5 seconds: 1 + 1 = 2.
        Assert.Equal(2, integral.Update(3, 0.5f));
        var derivative = new Pid { kd = 1, target = 1 };
        derivative.Update(3, 0.5f);
        // With kd 1, the gap grows from 2 to 3 over 0.5 seconds, a rate of 2.
        Assert.Equal(2, derivative.Update(4, 0.5f));
        // kp 10 alone would give 20, which is clamped to max 1.
        Assert.Equal(1, new Pid { kp = 10, max = 1, target = 1 }.Update(3, 0.5f));

        // On a 360 circle, 350 and 10 are 20 apart across the wrap, not 340, and the sign flips
        // when the two swap.
        Assert.Equal(20, new CircularPid { kp = 1, circleMax = 360, target = 10 }.Update(350, 1));
        Assert.Equal(-20, new CircularPid { kp = 1, circleMax = 360, target = 350 }.Update(10, 1));
    }

    [Fact]
    public void LinearCurveInterpolatesBetweenNodesAndHoldsTheEndsOutside()
    {
        var curve = new LinearCurve
        {
            nodes = new[]
            {
                new LinearCurve.Node { input = 0, value = 2 },
                new LinearCurve.Node { input = 1, value = 10 },
                new LinearCurve.Node { input = 3, value = 0 },
            },
        };
        // 0.5 is halfway from (0, 2) to (1, 10), giving 6. 2 is halfway from (1, 10) to (3, 0),
        // giving 5. Inputs beyond either end keep the end value.
        Assert.Equal(6, curve.Sample(0.5f));
        Assert.Equal(5, curve.Sample(2));
        Assert.Equal(2, curve.Sample(-1));
        Assert.Equal(0, curve.Sample(4));
    }

    [Fact]
    public void NoiseIsZeroOnTheLatticeScalesAndAddsUpItsOctaves()
    {
        var unit = new PerlinNoise(1, 1);
        Assert.Equal(0, unit.Sample(2, -3, 5));
        float value = unit.Sample(0.3f, 1.7f, 2.2f);
        Assert.NotEqual(0, value);
        Assert.Equal(value, unit.Sample(0.3f, 1.7f, 2.2f));
        // The result must equal 3 times the unit noise at doubled coordinates, so the first
        // argument scales the input and the second scales the output.
        Assert.Equal(3 * unit.Sample(0.6f, 3.4f, 4.4f), new PerlinNoise(2, 3).Sample(0.3f, 1.7f, 2.2f), 5);

        // Octave one is sampled at twice the coordinates with weight 0.5, and octave two at four
        // times with weight 0.25. Zero octaves sum to 0.
        float octaves = unit.Sample(0.6f, 3.4f, 4.4f) * 0.5f + unit.Sample(1.2f, 6.8f, 8.8f) * 0.25f;
        Assert.Equal(octaves, new FractalNoise(unit, 2, 2, 0.5f).Sample(0.3f, 1.7f, 2.2f), 5);
        Assert.Equal(0, new FractalNoise(unit, 0, 2, 0.5f).Sample(0.3f, 1.7f, 2.2f));

        // InspectorNoise passes its fields on to the noise object it holds.
        var inspector = new InspectorNoise { octaves = 3, frequeancy = 2 };
        Assert.Equal(3, inspector.noise.octaves);
        Assert.Equal(2, inspector.noise.frequeancy);
    }
}
