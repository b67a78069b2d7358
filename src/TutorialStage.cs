// Which tutorial a message panel advances when it is closed.
public enum TutorialStage
{
	Main, Apple, Energy, Rope, Bonfire, Hunt, Dino
}
