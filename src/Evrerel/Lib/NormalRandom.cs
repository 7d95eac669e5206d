/*
 * Draws zero-mean normal samples by the Box–Muller transform: each pair of uniform draws yields
 * two samples, and the sine one is returned on the next call.
 */
using System;

namespace Evrerel.Lib
{
	public sealed class NormalRandom
	{
		#region Constructors

		public NormalRandom()
		{
			random = new Random();
		}

		public NormalRandom(int seed)
		{
			random = new Random(seed);
		}
		#endregion

		#region Public Methods

		public double Next(double variance)
		{
			if (hasSpare) {
				hasSpare = false;
				// The spare sample uses this call's variance, because only the unscaled radius is
				// stored.
				return Math.Sqrt(variance * rand1) * Math.Sin(rand2);
			} else {
				hasSpare = true;
	 
				rand1 = random.NextDouble();
				// Keeps Log finite when NextDouble returns zero.
				if (rand1 < 1e-100) rand1 = 1e-100;
				rand1 = -2 * Math.Log(rand1);
				rand2 = random.NextDouble() * Math.PI * 2;
	 
				return Math.Sqrt(variance * rand1) * Math.Cos(rand2);
			}
		}
		#endregion

		#region Instance variables

		private bool hasSpare;
		private double rand1, rand2;
		private Random random;
		#endregion
	}
}
