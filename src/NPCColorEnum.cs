// A pet's colour: its tame/colors entries in data/npcs give each a gold cost; the sprites and materials are named
// <npc>_<colour>. The code names only NORMAL (the colour a pet is tamed in); data/npcs sells the others.
public enum NPCColorEnum
{
	NORMAL,
	RED,
	BLUE
}
