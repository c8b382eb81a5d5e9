/*
 * This extension returns, in ascending order, the start index of every non-overlapping match of a
 * substring.
 */
using System;
using System.Collections.Generic;

public static class ListExtensions
{
	public static List<int> AllIndexesOf(this string str, string value)
	{
		if (string.IsNullOrEmpty(value))
		{
			throw new ArgumentException("the string to find may not be empty", "value");
		}
			
		List<int> indexes = new List<int>();

		int index = 0;
			
		while (true)
		{
			index = str.IndexOf(value, index);
				
			if (index == -1)
				return indexes;
				
			indexes.Add(index);
			// Skipping past the whole match keeps matches from overlapping, so "aaaa" searched for
			// "aa" gives 0 and 2, not 0, 1 and 2.
			index += value.Length;
		}
	}
}
