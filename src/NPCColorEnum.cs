public enum NPCColorEnum
{
	NORMAL
}
