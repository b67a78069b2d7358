/// <summary>
/// Three values numbered 0 to 2; LOAD_STATIC is the default.
/// </summary>
public enum CellAction
{
	LOAD_STATIC, LOAD_UNIQUE, LOAD_ANIMAL
}
