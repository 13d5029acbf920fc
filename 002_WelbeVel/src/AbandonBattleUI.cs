/*
 * Runs the panel for leaving a battle. On enable it wires its buttons, then either returns to the
 * mission map when there is no current enemy or refreshes the UI. The leave cost is a tenth of the
 * hard currency. The cost is waived once _bribePaid is set, either after a reward video or after a
 * successful one-unit IAP currency purchase, and each path calls UpdateUI again. Leaving saves
 * ally health on convoy settlement quests, deducts the cost unless it was waived, and loads the
 * mission map. OnDisable removes the listeners that OnEnable added, so enabling the panel again
 * does not stack handlers.
 */
using WelbeVel.Ads;
using WelbeVel.Quests;
using UnityEngine;
using UnityEngine.UI;

public class AbandonBattleUI : MonoBehaviour
{
    public Text[] BribeCostText;
	public GameObject RemoveBribeDisableButton;
	public GameObject GlowFx;

    public WelbeVel.UI.UIButton FreeLeaveAreaButton;
    public WelbeVel.UI.UIButton PayLeaveAreaButton;

    public WelbeVel.UI.UIButton VideoAdBribeButton;
    public WelbeVel.UI.UIButton GemBribeButton;

    /// <summary>
    /// Once true, nothing in this class sets it back, so the waiver lasts for this component's
    /// lifetime.
    /// </summary>
    protected bool _bribePaid = false;

    protected void OnEnable()
    {
        if (VideoAdBribeButton != null)
        {
            VideoAdBribeButton.onClick.AddListener(OnClickVideoAdBribe);
        }
        if (FreeLeaveAreaButton != null)
        {
            FreeLeaveAreaButton.onClick.AddListener(OnClickLeaveArea);
        }
        if (PayLeaveAreaButton != null)
        {
            PayLeaveAreaButton.onClick.AddListener(OnClickLeaveArea);
        }
        if (GemBribeButton != null)
        {
            GemBribeButton.onClick.AddListener(OnClickGemBribe);
        }
		// With no enemy there is nothing to pay for, so the UI is never built and the player goes
		// straight back to the map.
		if (PlayerData.CurrentEnemy == null)
		{
			WelbeVel.Singleton<LoadInScenes>.Instance.LoadMissionMap ();
		}
		else
		{
			UpdateUI ();
		}
    }

    protected void OnDisable()
    {
        if (VideoAdBribeButton != null)
        {
            VideoAdBribeButton.onClick.RemoveListener(OnClickVideoAdBribe);
        }
        if (FreeLeaveAreaButton != null)
        {
            FreeLeaveAreaButton.onClick.RemoveListener(OnClickLeaveArea);
        }
        if (PayLeaveAreaButton != null)
        {
            PayLeaveAreaButton.onClick.RemoveListener(OnClickLeaveArea);
        }
        if (GemBribeButton != null)
        {
            GemBribeButton.onClick.RemoveListener(OnClickGemBribe);
        }
    }

    protected void UpdateUI()
    {
        int bribeCost = CalcBribe();

        // A cost of zero or less counts as already paid. For example, 9 hard currency gives 9 / 10
        // = 0, which shows the free leave button.
        if (bribeCost <= 0)
        {
            _bribePaid = true;
        }

		foreach (var text in BribeCostText)
		{
			if (text != null)
			{
				// A waived cost shows a coloured "0" rather than the computed number.
				text.text = _bribePaid ? "<Color=#F1DAA6FF>0</Color>" : bribeCost.ToString();
			}
		}

        if (FreeLeaveAreaButton != null)
        {
            FreeLeaveAreaButton.gameObject.SetActive(_bribePaid);
        }

        if (PayLeaveAreaButton != null)
        {
            PayLeaveAreaButton.gameObject.SetActive(!_bribePaid);
        }

        if (VideoAdBribeButton != null)
        {
            VideoAdBribeButton.gameObject.SetActive(!_bribePaid);
        }
        if (GemBribeButton != null)
        {
            // The gem option is clickable only while the IAP currency balance is above zero, and
            // it is hidden once the cost is waived.
            GemBribeButton.Interactable = WelbeVel.Singleton<Account>.Instance.IapCurrencyProperty.Property > 0;
            GemBribeButton.gameObject.SetActive(!_bribePaid);
        }

		if (RemoveBribeDisableButton != null)
		{
			RemoveBribeDisableButton.SetActive(_bribePaid);
		}

		if (GlowFx != null)
		{
			GlowFx.SetActive(!_bribePaid);
		}
    }

    protected int CalcBribe()
    {
        // Integer division truncates, so 95 gives 9 and anything under 10 gives 0.
        return WelbeVel.Singleton<Account>.Instance.HardCurrency / 10;
    }

    protected void OnClickGemBribe()
    {
        // The waiver is granted only when PurchaseItem reports success. The button's position is
        // passed along with the one-unit purchase.
        if (WelbeVel.Singleton<Account>.Instance.IapCurrencyProperty.PurchaseItem(1, GemBribeButton.transform.position, string.Empty, false))
        {
            _bribePaid = true;
            UpdateUI();
        }
    }

    protected void OnClickVideoAdBribe()
    {
        // The waiver is applied inside the callback, so nothing changes until VideoAdHandler
        // invokes it.
        VideoAdHandler.ShowRewardVideo(() =>
        {
            _bribePaid = true;
            UpdateUI();
        });
    }

    protected void OnClickLeaveArea()
    {
        Quest q = QuestManager.GetCurrentSettlementQuestData();

        if (q != null)
        {
            SettlementQuestMissionData settlementQuestMissionData = q.QuestData as SettlementQuestMissionData;
            // The exact type comparison means a subclass of SettlementConvoyQuest does not trigger
            // the health save.
            if (settlementQuestMissionData != null && settlementQuestMissionData.SettlementQuestData.GetType() == typeof(SettlementConvoyQuest))
            {
                EventManager.SaveAllyHealth();
            }
        }

        if (!_bribePaid)
        {
            // The cost is recomputed from the balance at click time, which can differ from the
            // number shown if the balance has changed since UpdateUI.
            WelbeVel.Singleton<Account>.Instance.HardCurrencyProperty.SubtractCurrency(CalcBribe());
        }
        WelbeVel.Singleton<LoadInScenes>.Instance.LoadMissionMap();
    }
}
