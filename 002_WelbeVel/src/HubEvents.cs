/*
 * Acts as a static event hub in which each public static event has a matching static method that
 * raises it with its arguments, but only when at least one handler is subscribed. Callers can fire
 * notifications without knowing the listeners. Because the events are static, subscriptions are
 * not tied to any scene object and stay registered until the handler unsubscribes. Handlers run
 * synchronously on the caller's stack in subscription order, and an exception in one stops the
 * rest from running.
 */
using WelbeVel.Hub;

public class HubEvents
{
    public static event EventManager.GenericDelegate<string> OnMenuOpened;
    public static event EventManager.GenericDelegate<string> OnMenuClosed;

    public static event EventManager.Event OnMainQuestUpdated;
    public static event EventManager.Event OnStoryQuestUpdated;

    public static event EventManager.Event OnQuestListUpdated;

    public static event EventManager.Event OnQuestCompleted;

    public static event EventManager.Event OnOpenUpgradePage;

    public static event EventManager.Event OnMarketScrollLockActive;

    public static event EventManager.Event OnMarketScrollLockUnactive;
    public static event EventManager.Event OnSailsSelected;
    public static event EventManager.Event OnGemMineActivated;
    public static event EventManager.GenericDelegate<string> OnUnlockShip;

    public static event EventManager.GenericDoubleDelegate<InventoryType, ItemType> OnItemAmountChanged;
    public static event EventManager.GenericDoubleDelegate<InventoryType, InventoryItem> OnAddInventoryItem;
    public static event EventManager.Event OnInventoryUpated;

    public static event EventManager.Event OnCrewUpdated;

    public static event EventManager.GenericDoubleDelegate<BuildingType, int> OnBuildingUpdated;
    public static event EventManager.GenericDoubleDelegate<BuildingType, int> OnBuildingUpgraded;

    public static event EventManager.GenericTripleDelegate<string, string, string> OnFeedbackSend;

    /// <summary>
    /// Listeners receive the arguments in the same order they are passed: message, sender, topic.
    /// </summary>
    public static void FeedbackSend(string message, string sender, string topic)
    {
        if (OnFeedbackSend != null)
        {
            OnFeedbackSend(message, sender, topic);
        }
    }

    /// <summary>
    /// The null check skips the call when no handler is attached, because invoking a null delegate
    /// would throw.
    /// </summary>
    public static void MenuOpened(string ID)
    {
        if (OnMenuOpened != null)
        {
            OnMenuOpened(ID);
        }
    }

    public static void MenuClosed(string ID)
    {
        if (OnMenuClosed != null)
        {
            OnMenuClosed(ID);
        }
    }

    public static void MainQuestUpdated()
    {
        if (OnMainQuestUpdated != null)
        {
            OnMainQuestUpdated();
        }
    }

    public static void StoryQuestUpdated() {
        if (OnStoryQuestUpdated != null) {
            OnStoryQuestUpdated();
        }
    }

    public static void QuestListUpdated() {
        if (OnQuestListUpdated != null) {
            OnQuestListUpdated();
        }
    }
    
    public static void QuestCompleted()
    {
        if (OnQuestCompleted != null)
        {
            OnQuestCompleted();
        }
    }

    /// <summary>
    /// FlagListItem calls this when a flag needs a higher level; the event carries no arguments.
    /// </summary>
    public static void OpenUpgradePage()
    {
        if (OnOpenUpgradePage != null)
        {
            OnOpenUpgradePage();
        }
    }

    public static void MarketScrollLockActive()
    {
        if (OnMarketScrollLockActive != null)
        {
            OnMarketScrollLockActive();
        }
    }

    public static void MarketScrollLockUnactive()
    {
        if (OnMarketScrollLockUnactive != null)
        {
            OnMarketScrollLockUnactive();
        }
    }

    public static void SailsSelected()
    {
        if (OnSailsSelected != null)
        {
            OnSailsSelected();
        }
    }

    public static void GemMineActivated()
    {
        if (OnGemMineActivated != null)
        {
            OnGemMineActivated();
        }
    }

    /// <summary>
    /// Raises OnItemAmountChanged, passing the inventory type and the item type.
    /// </summary>
    public static void ItemChanged(InventoryType type, ItemType item)
    {
        if (OnItemAmountChanged != null)
        {
            OnItemAmountChanged(type, item);
        }
    }

    /// <summary>
    /// Raises OnAddInventoryItem rather than OnItemAmountChanged, passing the inventory type and
    /// the whole InventoryItem instance.
    /// </summary>
    public static void ItemAmountChanged(InventoryType type, InventoryItem item)
    {
        if (OnAddInventoryItem != null)
        {
            OnAddInventoryItem(type, item);
        }
    }

    /// <summary>
    /// Raises OnInventoryUpated, and subscribers must use that event name exactly as spelled.
    /// </summary>
    public static void InventoryUpdated()
    {
        if (OnInventoryUpated != null)
        {
            OnInventoryUpated();
        }
    }

    public static void CrewUpdated()
    {
        if (OnCrewUpdated != null)
        {
            OnCrewUpdated();
        }
    }

    /// <summary>
    /// BuildingManager calls this on start for each building with its current level.
    /// BuildingUpgraded below raises a separate event with the same arguments, so a listener to one
    /// does not see the other.
    /// </summary>
    public static void BuildingUpdated(BuildingType building, int toLevel)
    {
        if (OnBuildingUpdated != null)
        {
            OnBuildingUpdated(building,toLevel);
        }
    }

    public static void BuildingUpgraded(BuildingType building, int toLevel)
    {
        if (OnBuildingUpgraded != null)
        {
            OnBuildingUpgraded(building, toLevel);
        }
    }

    public static void UnlockShip(string shipName)
    {
        if (OnUnlockShip != null)
        {
            OnUnlockShip(shipName);
        }
    }


}
