/*
 * Defines a 3D noise base whose Sample overloads pad missing axes with zero and apply frequency
 * and amplitude around the subclass's SampleMain.
 */
using UnityEngine;
using System;

namespace ProcedualNoise
{
	[Serializable]
	public abstract class Noise
	{
		public float frequeancy, amplitude;

		public abstract float SampleMain(float x, float y, float z);

		public Noise(float frequeancy, float amplitude)
		{
			this.frequeancy = frequeancy;
			this.amplitude = amplitude;
		}

		/// <summary>
		/// Frequency scales the input and amplitude the output: with frequency 2 and amplitude 3,
		/// Sample(1,0,0) returns SampleMain(2,0,0) times 3.
		/// </summary>
		public virtual float Sample(float x, float y, float z)
		{
			return SampleMain(x * frequeancy, y * frequeancy, z * frequeancy) * amplitude;
		}

		public virtual float Sample(float x, float y) => Sample(x, y, 0);

		public virtual float Sample(float x) => Sample(x, 0, 0);

		public virtual float Sample(Vector3 v) => Sample(v.x, v.y, v.z);

		public virtual float Sample(Vector2 v) => Sample(v.x, v.y);
	}
}
