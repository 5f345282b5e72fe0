/*
 * Copies a slice of an array. If the range runs past the source's end, it returns a default-filled
 * array instead.
 */
using System;

namespace BrilaRen
{
    public static class Helper
    {
		  public static T[] SubArray<T>(this T[] data, int index, int length)
		  {
				var result = new T[length];
				if (data.Length >= (index + length))
				{
					 Array.Copy(data, index, result, 0, length);
				}
				return result;
		  }
    }
}
