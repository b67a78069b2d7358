// Cycled through as (int + 1) % 3 and indexes the mode sprites and sounds in this order.
public enum PlayerPetType
{
	GUARD, INDIFFERENT, AGGRESSIVE
}
