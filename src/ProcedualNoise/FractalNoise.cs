/*
 * Builds fractal noise by summing several octaves of a wrapped base noise, each sampled at a
 * higher frequency and a smaller amplitude. It also holds an editable wrapper whose properties
 * read and write straight through to one fractal noise instance.
 */
using UnityEngine;
using System;

namespace ProcedualNoise
{
	[Serializable]
	public class FractalNoise : Noise
	{
		public Noise baseNoise;
		public int octaves;
		public float lacunarity;
		public float persistance;

		/// <summary>
		/// Outer frequency and amplitude start at 1, so Sample adds no extra scaling until they are
		/// changed.
		/// </summary>
		public FractalNoise(Noise baseNoise, int octaves, float lacunarity, float persistance) : base(1f, 1f)
		{
			this.baseNoise = baseNoise;
			this.octaves = octaves;
			this.lacunarity = lacunarity;
			this.persistance = persistance;
		}

		public override float SampleMain(float x, float y, float z)
		{
			float total = 0f;

			float curFrequancy = frequeancy;
			float curAmplitude = amplitude;

			// Both factors are scaled before the first sample. With lacunarity 2, persistance 0.5
			// and three octaves, the octaves run at frequencies 2, 4, 8 and weights 0.5, 0.25,
			// 0.125; zero octaves returns 0.
			for (int i = 0; i < octaves; i++)
			{
				curFrequancy *= lacunarity;
				curAmplitude *= persistance;

				total += baseNoise.Sample(x * curFrequancy, y * curFrequancy, z * curFrequancy) * curAmplitude;
			}

			return total;
		}

	}

	[Serializable]
	public class InspectorNoise
	{
		/// <summary>
		/// Defaults to a single octave over unit-scale Perlin noise.
		/// </summary>
		public FractalNoise noise = new FractalNoise(new PerlinNoise(1f, 1f), 1, 2f, 0.5f);
		public float previewScale = 10;

		/// <summary>
		/// These properties forward to the wrapped noise, so edits change it directly.
		/// </summary>
		public float frequeancy
		{
			get => noise.frequeancy;
			set => noise.frequeancy = value;
		}

		public float amplitude
		{
			get => noise.amplitude;
			set => noise.amplitude = value;
		}

		public int octaves
		{
			get => noise.octaves;
			set => noise.octaves = value;
		}

		public float lacunarity
		{
			get => noise.lacunarity;
			set => noise.lacunarity = value;
		}

		public float persistance
		{
			get => noise.persistance;
			set => noise.persistance = value;
		}
	}
}
