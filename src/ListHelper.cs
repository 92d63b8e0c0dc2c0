using System.Collections.Generic;

/// <summary>
/// List helpers for the card generators and list views. Randomness comes from UnityEngine.Random,
/// so a seed set with Random.InitState gives the same cards every time.
/// </summary>
public static class ListHelper
{
	// Fisher-Yates shuffle, in place.
	public static void Shuffle<T>(IList<T> list)
	{
		for (int i = list.Count - 1; i > 0; i--)
		{
			int j = UnityEngine.Random.Range(0, i + 1);
			T temp = list[i];
			list[i] = list[j];
			list[j] = temp;
		}
	}

	public static T SelectRandom<T>(IList<T> list)
	{
		return list[UnityEngine.Random.Range(0, list.Count)];
	}

	// The numbers from min up to (not including) max, in order.
	public static List<int> Range(int min, int max)
	{
		List<int> numbers = new List<int>();
		for (int i = min; i < max; i++)
		{
			numbers.Add(i);
		}
		return numbers;
	}

	// The numbers from min up to (not including) max, in random order.
	public static List<int> RandomRange(int min, int max)
	{
		List<int> numbers = Range(min, max);
		Shuffle(numbers);
		return numbers;
	}

	public static List<object> CastToObjectList<T>(IEnumerable<T> list)
	{
		List<object> objects = new List<object>();
		foreach (T item in list)
		{
			objects.Add(item);
		}
		return objects;
	}
}
