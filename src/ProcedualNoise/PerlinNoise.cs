/*
 * Produces gradient noise on an integer lattice. Each of the eight cell corners gets a repeatable
 * random unit gradient, and its dot product with the offset to the sample point is blended along
 * x, then y, then z.
 */
using UnityEngine;
using System;

namespace ProcedualNoise
{
    [Serializable]
    public class PerlinNoise : Noise
    {
        public PerlinNoise(float frequeancy, float amplitude) : base(frequeancy, amplitude) { }

        public override float SampleMain(float x, float y, float z)
        {
            // Smoothstep 3c² − 2c³ eases the blend so its slope is zero at c = 0 and c = 1; c =
            // 0.5 gives 0.5, c = 0.25 gives 0.15625.
            float Interpolate(float a, float b, float c)
            {
                float g = -2 * (c * c * c) + 3 * (c * c);
                return Mathf.Lerp(a, b, g);
            }

            int x0 = Mathf.FloorToInt(x);
            int y0 = Mathf.FloorToInt(y);
            int z0 = Mathf.FloorToInt(z);

            int x1 = x0 + 1;
            int y1 = y0 + 1;
            int z1 = z0 + 1;

            float dx = x - x0;
            float dy = y - y0;
            float dz = z - z0;

            Vector3 point = new Vector3(x, y, z);

            // Each pair blends two corners along x; the suffix digits give the y and z corner in
            // that order after the x blend.
            float n000 = Interpolate(Vector3.Dot(GetRandom(x0, y0, z0), point - new Vector3(x0, y0, z0)),
                                     Vector3.Dot(GetRandom(x1, y0, z0), point - new Vector3(x1, y0, z0)), dx);

            float n001 = Interpolate(Vector3.Dot(GetRandom(x0, y0, z1), point - new Vector3(x0, y0, z1)),
                                     Vector3.Dot(GetRandom(x1, y0, z1), point - new Vector3(x1, y0, z1)), dx);

            float n010 = Interpolate(Vector3.Dot(GetRandom(x0, y1, z0), point - new Vector3(x0, y1, z0)),
                                     Vector3.Dot(GetRandom(x1, y1, z0), point - new Vector3(x1, y1, z0)), dx);

            float n011 = Interpolate(Vector3.Dot(GetRandom(x0, y1, z1), point - new Vector3(x0, y1, z1)),
                                     Vector3.Dot(GetRandom(x1, y1, z1), point - new Vector3(x1, y1, z1)), dx);

            // Blends the x-interpolated rows across y, then the results across z.
            float n0 = Interpolate(n000, n010, dy);
            float n1 = Interpolate(n001, n011, dy);

            return Interpolate(n0, n1, dz);
        }

        /// <summary>
        /// Reseeds Unity's global random generator in a chain from x, then y, then z, so the same
        /// corner always yields the same gradient. The global generator is left in a state derived
        /// from that corner.
        /// </summary>
        Vector3 GetRandom(int x, int y, int z)
        {
            UnityEngine.Random.InitState(x);
            UnityEngine.Random.InitState(UnityEngine.Random.Range(int.MinValue, int.MaxValue) ^ y);
            UnityEngine.Random.InitState(UnityEngine.Random.Range(int.MinValue, int.MaxValue) ^ z);
            // One more reseed so the final seed mixes all three coordinates before drawing.
            UnityEngine.Random.InitState(UnityEngine.Random.Range(int.MinValue, int.MaxValue));
            // Returns a unit-length vector, so every gradient has the same magnitude.
            return UnityEngine.Random.onUnitSphere;
        }


    }
}
