/*
 * Shows a lobby overlay while loading, with one row per player score. Rows are pooled in a list
 * and reused across requests; new ones are created only when there are more scores than rows, and
 * spare rows are hidden.
 */
using System.Collections.Generic;
using UnityEngine;
using WelbeVel.LoadingScreen;
using DaldeRio.Networking;

public class LobbyLoadingScreen : LoadingScreen
{
    public GameObject LobbyOverLay;

    public RectTransform RedContainer;
    public RectTransform BlueContainer;

    public LobbyLoadingEntry EntryPrefab;

    protected List<LobbyLoadingEntry> entries = new List<LobbyLoadingEntry>();

    public override void ShowLoadingScreen()
    {
        base.ShowLoadingScreen();
        NetworkEventManager.RequestNetworkScores(EventManager_RequestCachedNetworkScores, false);
    }

    public override void HideLoadingScreen()
    {
        base.HideLoadingScreen();
        LobbyOverLay.SetActive(false);
    }

    private void EventManager_RequestCachedNetworkScores(List<NetworkScores> scores)
    {
        // An empty list leaves the overlay and any existing rows as they were.
        if(scores.Count == 0)
        {
            return;
        }

        LobbyOverLay.SetActive(true);

        int count = scores.Count;
        int entryCounter = entries.Count;
        LobbyLoadingEntry entry;
        for (int i = 0; i < count; i++)
        {
            // Rows already in the pool are reactivated and refilled instead of being created
            // again.
            if(i < entryCounter)
            {
                entries[i].gameObject.SetActive(true);
                entries[i].SetValues(scores[i]);
                SetScore(entries[i], scores[i]);
                continue;
            }

            entry = Instantiate(EntryPrefab);
            entries.Add(entry);
            SetScore(entry, scores[i]);
        }

        // For example, six pooled rows and four scores hides rows 4 and 5.
        if(count < entryCounter)
        {
            for(int i = count; i < entryCounter; i++)
            {
                entries[i].gameObject.SetActive(false);
            }
        }
    }

    private void SetScore(LobbyLoadingEntry entry, NetworkScores score)
    {
        entry.SetValues(score);
    }
}
