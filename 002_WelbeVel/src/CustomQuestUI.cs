/*
 * Shows a quest's title and description taken from a CustomQuestUIInfo and wires two buttons.
 * Battle invokes the data's OnAcceptMission callback, and Escape closes the menu named by Menu
 * through MenuManager. Listeners and the localization subscription are added in OnEnable and
 * removed in OnDisable, so the text refreshes on each language change while the panel is enabled.
 * SetQuestUIData must supply data before a language change or a battle click, because both paths
 * read _settlementQuestData without a null check.
 */
using DG.Tweening;
using I2.Loc;
using UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using WelbeVel.Quests;
using WelbeVel.UI;

public class CustomQuestUI : MonoBehaviour
{
    [SerializeField] protected UIButton EscapeButton;
    [SerializeField] protected UIButton BattleButton;
    [SerializeField] protected Text Description;
    [SerializeField] protected Text Title;

    [SerializeField]
    [MenuName]
    protected string Menu;

    protected CustomQuestUIInfo _settlementQuestData;

    protected virtual void OnEnable()
    {
        BattleButton.onClick.AddListener(OnBattleClick);
        EscapeButton.onClick.AddListener(OnEscapeClick);
        LocalizationManager.OnLocalizeEvent += UpdateText;
    }

    protected virtual void OnDisable()
    {
        BattleButton.onClick.RemoveListener(OnBattleClick);
        EscapeButton.onClick.RemoveListener(OnEscapeClick);
        LocalizationManager.OnLocalizeEvent -= UpdateText;
    }

    public void SetQuestUIData(CustomQuestUIInfo questData)
    {
        _settlementQuestData = questData;
        UpdateText();
    }

    protected virtual void UpdateText()
    {
        if (Description != null)
        {
            Description.text = _settlementQuestData.Description;
        }

        if (Title != null)
        {
            Title.text = _settlementQuestData.Title;
            // The rebuild is deferred 0.1 seconds so the new title text is in place first. Both
            // the ignoreTimeScale argument and SetUpdate(true) let the call fire even while the
            // time scale is zero.
            DOVirtual.DelayedCall(0.1f, () => LayoutRebuilder.MarkLayoutForRebuild(Title.transform as RectTransform), true).SetUpdate(true);
        }
    }

    protected virtual void OnBattleClick()
    {
        _settlementQuestData.OnAcceptMission.Invoke();
    }

    protected virtual void OnEscapeClick()
    {
        MenuManager.Instance.CloseMenu(Menu);
    }
}
