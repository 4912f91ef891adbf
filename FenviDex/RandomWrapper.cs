/*
 * Returns a random integer from minValue up to, but excluding, maxValue.
 */
using System;

namespace FenviDex {
	public static class RandomWrapper
	{
		public static int Generate(int minValue, int maxValue)
		{
			System.Random rnd = new System.Random();

			return rnd.Next(minValue, maxValue);
		}
	}
}
