namespace TorvaRio.DeadlyRage
{
	/// <summary>
	/// The equipment slot of an item; a hero wears at most one item of each type.
	/// </summary>
	public enum ItemType
	{
		Weapon,
		Armor,
		Accessories,
		Potion
	}
}
