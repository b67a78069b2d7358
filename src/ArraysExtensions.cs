/// <summary>
/// Checks each value lies within the matching min and max, both inclusive. Both bound arrays need
/// at least arr.Length entries, and an empty arr returns true.
/// </summary>
public static class ArraysExtensions
{
	
	public static bool IsBetween(this float[] arr, float[] minInclusive, float[] maxInclusive)
	{
		for (int i = 0; i < arr.Length; i++) {
			if (arr[i] < minInclusive[i] || arr[i] > maxInclusive[i]) {
				return false;
			}
		}
		return true;
	}
}
