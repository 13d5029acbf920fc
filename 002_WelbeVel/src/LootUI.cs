/*
 * Holds references to one loot entry's icon, amount text and requirement object, with no behaviour
 * of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class LootUI : MonoBehaviour {

	public Image Icon;
	public Text Amount;
	public GameObject QuestRequirement;

}
