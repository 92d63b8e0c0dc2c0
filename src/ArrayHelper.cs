/*
 * Static helpers that shuffle lists and arrays in place with a Fisher–Yates loop, and build runs
 * of consecutive integers, optionally shuffled.
 */
using System.Collections.Generic;
using UnityEngine;

public class ArrayHelper {
	//WRAP ARRAY HELPER FUNCTIONS
	public static void Shuffle<T>(ref List<T> list) { 
		int n = list.Count;
		while (n > 1) { 
			n--;
			// The integer Random.Range excludes its upper bound, so k falls in 0..n and an element
			// may swap with itself.
			int k = Random.Range(0,n + 1);
			T value = list[k];
			list[k] = list[n];
			list[n] = value;
		}
	}

	public static void Shuffle<T>(T[] array)
	{
		int n = array.Length;
		while (n > 1) { 
			n--;
			int k = Random.Range(0,n + 1);
			T value = array[k];
			array[k] = array[n];
			array[n] = value;
		}
	}

	public static int[] Range(int start, int end)
	{
		// end is exclusive: Range(2,5) yields {2,3,4}, and equal bounds yield an empty array.
		int[] rangeArray = new int[end-start];
		for (int i = start; i < end; i++) {
			rangeArray[i-start] = i;
		}
		return rangeArray;
	}

	public static int[] RandomRange(int start, int end)
	{
		int[] rangeArray = Range (start, end);
		Shuffle (rangeArray);
		return rangeArray;
	}
}
