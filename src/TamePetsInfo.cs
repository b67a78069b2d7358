using System;
using System.Collections.Generic;

// What the player keeps of a tamed pet between summons: its HP and the colours bought for it.
[Serializable]
public class TamePetsInfo
{
	public float HP;
	public List<NPCColorEnum> buyColor = new List<NPCColorEnum>();
}
