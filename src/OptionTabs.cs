// The value is the index of the tab toggle in PanelOption (0 is the player tab, 3 the quests).
public enum OptionTabs
{
	Bag = 1, Craft = 2, Shop = 4, Map = 5, Settings = 6, Pet = 7
}
