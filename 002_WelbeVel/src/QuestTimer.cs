using UnityEngine;
using System;

/// <summary>
/// Spaces out new quests by wall-clock time.
/// </summary>
public class QuestTimer : MonoBehaviour
{
    //Ensuring a singleton - just in case
    static bool created = false;

    DateTime waitTime;
    public double MinutesBeforeFirstQuest = 1;
    public double MinutesBeforeNewQuest = 1;

    void Awake()
    {
        // Only the first instance is kept across scene loads; later instances are destroyed.
        if (!created)
        {
            // this is the first instance - make it persist
            DontDestroyOnLoad(this.gameObject);
            created = true;

            Debug.Log("QuestTimer created");
        }
        else
        {
            Destroy(this.gameObject);
            return;
        }

        SetWaitTime(MinutesBeforeFirstQuest);

    }

    /// <summary>
    /// Zero means use MinutesBeforeNewQuest. SetWaitTime() with the default of 1 waits one minute
    /// from now.
    /// </summary>
    public void SetWaitTime(double minutes = 0)
    {
        if (minutes == 0)
            minutes = MinutesBeforeNewQuest;

        waitTime = DateTime.Now.AddMinutes(minutes);
    }
    public bool WaitTimeOver()
    {
        // True only strictly after the wait time. Local time is used, so a changed device clock
        // shifts it.
        if (DateTime.Compare(waitTime, DateTime.Now) < 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
}
