/*
 * Factory that lets R be inferred from the weight dictionary argument.
 */
using System.Collections.Generic;

public static class WeightedRandomizer
{
	public static WeightedRandomizer<R> From<R> (Dictionary<R, int> Pool)
	{
		return new WeightedRandomizer<R> (Pool);
	}
}
