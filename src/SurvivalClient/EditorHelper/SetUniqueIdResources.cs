namespace SurvivalClient.EditorHelper
{
	// The editor numbered the island's resources by type: type t owns the unique ids
	// t * RANGE .. t * RANGE + RANGE - 1.
	public static class SetUniqueIdResources
	{
		public const int RANGE = 100000;

		public static int GetMinValue(int type)
		{
			return type * RANGE;
		}

		public static int GetMaxValue(int type)
		{
			return type * RANGE + RANGE - 1;
		}
	}
}
