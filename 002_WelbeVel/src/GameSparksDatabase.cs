using System;
using GameSparks.Api.Requests;
using UnityEngine;

/// <summary>
/// Keeps values for the player on the GameSparks server, through the server's SAVE_VALUE and
/// LOAD_VALUE events. A load answers only when the server returns the value.
/// </summary>
public static class GameSparksDatabase
{
    public static void SaveValue(string key, int value)
    {
        new LogEventRequest().SetEventKey("SAVE_VALUE").SetEventAttribute("key", key).SetEventAttribute("value", value).Send((response) =>
        {
            if (response.HasErrors)
                Debug.Log("GameSparksDatabase: could not save " + key + ": " + response.Errors.JSON);
        });
    }

    public static void LoadIntValue(string key, Action<int> callback)
    {
        new LogEventRequest().SetEventKey("LOAD_VALUE").SetEventAttribute("key", key).Send((response) =>
        {
            if (response.HasErrors)
            {
                Debug.Log("GameSparksDatabase: could not load " + key + ": " + response.Errors.JSON);
                return;
            }

            int? value = response.ScriptData != null ? response.ScriptData.GetInt(key) : null;
            if (value.HasValue && callback != null)
                callback(value.Value);
        });
    }
}
