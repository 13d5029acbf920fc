/*
 * Drives one quest log category header, showing the category's localized name, text color, icon
 * and a quest count badge. Clicks are only forwarded through OnToggleClicked, so open/closed state
 * is kept by the subscriber. SetArrow turns the arrow to match whatever state the caller passes
 * in.
 */
using System;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class QuestLogQuestCategory : MonoBehaviour
{
	[SerializeField]
	private Text NameText;

	[SerializeField]
	private Localize LocalisedName;

	[SerializeField]
	private Image Icon;

	[SerializeField]
	private Text TotalQuestCount;

	[SerializeField]
	private GameObject TotalQuestCountObj;

	[SerializeField]
	private Image ArrowImage;

	public VerticalLayoutGroup QuestLayoutGroup;

	public RectTransform PageDividerTransform;

	public RectTransform HeaderTransform;

	public RectTransform QuestsParentTransform;

	public Action<QuestLogQuestCategory> OnToggleClicked;

	private void OnEnable()
	{
		QuestLayoutGroup.SetLayoutVertical();
		// Rebuilding now gives correct sizes in the same frame instead of waiting for the next
		// layout pass.
		LayoutRebuilder.ForceRebuildLayoutImmediate(base.transform as RectTransform);
	}

	private void Start()
	{
		ToggleArrow();
	}

	private void OnDisable()
	{
	}

	public void SetTotalQuestCount(int value)
	{
		if (TotalQuestCountObj != null)
		{
			// Zero or negative counts hide the badge, but the text is still updated.
			TotalQuestCountObj.SetActive(value > 0);
		}
		if (TotalQuestCount != null)
		{
			TotalQuestCount.text = value.ToString();
		}
	}

	public void SetCategoryData(QuestCategoryData data)
	{
		LocalisedName.SetTerm(data.QuestCategoryLocalised);
		NameText.color = data.CategoryTextColor;
		Icon.sprite = data.CategorySprite;
	}

	public void SetArrow(bool open)
	{
		if (!(ArrowImage == null))
		{
			if (open)
			{
				ArrowImage.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
			}
			else
			{
				// Closed turns the arrow 90 degrees clockwise from its open pose.
				ArrowImage.transform.localEulerAngles = new Vector3(0f, 0f, -90f);
			}
		}
	}

	public void ToggleArrow()
	{
		// Three or more children show the arrow; two or fewer hide it.
		ArrowImage.gameObject.SetActive(QuestsParentTransform.childCount > 2);
	}

	public void ToggleClicked()
	{
		if (OnToggleClicked != null)
		{
			OnToggleClicked(this);
		}
	}
}
