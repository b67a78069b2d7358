// Stored as an int in PlayerPrefs "Difficult" (default 0) and chosen by index in PanelNewGame.
public enum Difficult
{
	EASY, HARD
}
