using System.Collections.Generic;

// Random numbers with a separate generator for each game system.
public static class RandomHelper
{
	private static System.Random s_seeds = new System.Random();
	private static Dictionary<string, System.Random> s_generators = new Dictionary<string, System.Random>();

	private static System.Random get_generator(string system_id)
	{
		string key = system_id ?? string.Empty;
		System.Random generator;
		if (!s_generators.TryGetValue(key, out generator))
		{
			generator = new System.Random(s_seeds.Next());
			s_generators[key] = generator;
		}
		return generator;
	}

	public static float random(float min, float max, string system_id)
	{
		return min + (float)get_generator(system_id).NextDouble() * (max - min);
	}

	// A value in [0, 1).
	public static float random_percent(string system_id)
	{
		return (float)get_generator(system_id).NextDouble();
	}
}
