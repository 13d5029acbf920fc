namespace WelbeVel.Prototyping
{
	[System.Serializable]
	public enum ItemRarity
	{
		/// <summary>
		/// Rising numbers allow numeric rarity comparison; zero is an item whose rarity was never set.
		/// </summary>
		NotSet = 0,
		Old = 1,
		Common = 2,
		Uncommon = 3,
		Rare = 4,
		Elite = 5,
		Epic = 6,
		Legendary = 7,
		Mythic = 8,
		Ascendend = 9,
		Godly = 10
	}
}
