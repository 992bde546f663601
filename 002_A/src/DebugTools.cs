/*
 * Static debug helpers: an assertion that acts only in debug builds, and a dump of a battle's
 * summary and replay data to JSON files.
 */
using System;
using System.IO;
using UnityEngine;
using Newtonsoft.Json;
using VALMEBEX.Core.IO;

public static class DebugTools
{
    /// <summary>
    /// Returns without checking in non-debug builds; in debug builds, a false condition throws a
    /// plain Exception.
    /// </summary>
    public static void Assert(bool condition, string message = "Assert!")
    {
        if (!Debug.isDebugBuild)
        {
            return;
        }

        if (condition)
        {
            return;
        }

        throw new Exception();
    }

    /// <summary>
    /// Writes BattleSummary and ReplayData only when they are not null, each as indented JSON with
    /// UnityVectorConverter added. Files go to persistentDataPath, named with the player name, the
    /// local time to the second and a _Summary or _Replay suffix; a second dump within the same
    /// second overwrites them.
    /// </summary>
    public static void DumpToFile(Battle.BattleBase battle)
    {
        if (battle.BattleSummary != null)
        {
            var fileName = string.Concat(GamePlayer.Instance.PlayerName                                                    //Player name
                                         , "_"
                                         , DateTime.Now.ToString("yyyyMMddHHmmss")        //Current datetime
                                         , "_Summary");
            var jsonSummary = JsonConvert.SerializeObject(battle.BattleSummary, Formatting.Indented, new UnityVectorConverter());
            File.WriteAllText(Path.Combine(Application.persistentDataPath, string.Concat(fileName, ".json")), jsonSummary);
        }

        if (battle.ReplayData != null)
        {
            var fileName = string.Concat(GamePlayer.Instance.PlayerName                                        //Player name
                                         , "_"
                                         , DateTime.Now.ToString("yyyyMMddHHmmss")         //Current datetime
                                         , "_Replay");
            var jsonReplay = JsonConvert.SerializeObject(battle.ReplayData, Formatting.Indented, new UnityVectorConverter());
            File.WriteAllText(Path.Combine(Application.persistentDataPath, string.Concat(fileName, ".json")), jsonReplay);
        }
    }

    public static void LogWarning(object obj)
    {
    }

    public static void Log(object obj)
    {
    }

    public static void LogError(object obj)
    {
    }
}
