/*
 * Asset describing one treasure: its ID, treasure and map scene names, sprites for its states and
 * location, descriptive text, and an InventoryItem array of rewards.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(fileName = "TreasureData", menuName = "Warships/TreasureData", order = 1)]
public class TreasureData : ScriptableObject
{
	public TreasureID TreasureID;
	public string TreasureScene;
	public string MapScene;
	public Sprite RewardSprite;
	public Sprite HiddenSprite;
	public Sprite MapSprite;
	public Sprite TreasureLocationSprite;

	public string TreasureName;
	public string TreasureDescription;
	public string TreasureUnlockDescription;
	public string QuestDescription;
	public InventoryItem[] Rewards;
}
