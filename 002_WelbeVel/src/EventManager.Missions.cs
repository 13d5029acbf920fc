/// <summary>
/// Campaign and mission selection events of the mission select screen, in the same pattern as the
/// rest of EventManager.
/// </summary>
public partial class EventManager
{
    #region Mission Select Events

    /// <summary>
    /// Raised with the index of the episode the player switched to.
    /// </summary>
    public static event GenericDelegate<int> OnSetCampaign;
    public static void SetCampain(int campaign)
    {
        if (OnSetCampaign != null)
            OnSetCampaign(campaign);
    }

    /// <summary>
    /// Raised with the number of the mission the player selected.
    /// </summary>
    public static event GenericDelegate<int> OnSetMission;
    public static void SetMission(int mission)
    {
        if (OnSetMission != null)
            OnSetMission(mission);
    }

    #endregion
}
