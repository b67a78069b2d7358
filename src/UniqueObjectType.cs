public enum UniqueObjectType
{
	Unique, Animal
}
