/*
 * Fills one loot entry's title, amount and icon. Each setter skips its write when that field is
 * unassigned, so a prefab may omit any of the three.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MissionMap
{
	public class EngageCombatLootUI : MonoBehaviour
	{
		[SerializeField] protected Text Title;
		[SerializeField] protected Text Amount;
		[SerializeField] protected Image Icon;

		public void SetTitle(string value)
		{
			if (Title != null)
			{
				Title.text = value;
			}
		}
		
		public void SetAmount(string value)
		{
			if (Amount != null)
			{
				Amount.text = value;
			}
		}
		
		public void SetIcon(Sprite spite)
		{
			if (Icon != null)
			{
				Icon.sprite = spite;
			}
		}
	}
}
