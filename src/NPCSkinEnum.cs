// No skin is named by the code. XmlSerializer cannot reflect an enum without members, which made
// data/npcs unreadable, so the enum keeps one member (the value 0 every npc has); the npc data
// gives no skin.
public enum NPCSkinEnum { Default }
