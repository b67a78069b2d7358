/*
 * Serializable progress of one quest: its id, its current and full amounts, and a completion flag.
 */
namespace Survival.Interface.Game.Quests
{
	[System.Serializable]
	public class QuestProgress
	{
		public int id;
		public int progress;
		public int full;
		public bool completed;

		public override string ToString()
		{
			return "id " + id + " progress " + progress + " full " + full + " completed " + completed;
		}
	}
}
