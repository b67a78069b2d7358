// No skin is named by the code; the npc data gives none.
public enum NPCSkinEnum { }
