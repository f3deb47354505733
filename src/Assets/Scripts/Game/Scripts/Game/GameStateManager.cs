using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using JsonFx.Json;

// Crash-safe key/value state of the session, so that a restarted game can put itself back where it was
// (BootLoader's restore flow). Game's setters Write their values; Commit makes the written values of a
// level (keys "API_...", "RUNTIME_...", "GAMEPLAY_...", or all of them for GAMEPLAY_INIT) part of the
// state and saves it to a file under Application.persistentDataPath, written whole and then swapped in.
// GAMEPLAY commits come after every move, so they reach the file at the next Flush (Labyrinth flushes
// between waves) or the next other commit.
public class GameStateManager
{
    public enum CommitLevel
    {
        API,
        RUNTIME,
        GAMEPLAY,
        GAMEPLAY_INIT
    }

    private static Dictionary<string, string> pending = new Dictionary<string, string>();
    private static Dictionary<string, string> committed = new Dictionary<string, string>();
    private static bool unsaved;

    // The state a restart finds is committed from the start, so Dump and later saves keep it.
    static GameStateManager()
    {
        Load();
    }

    private static string FilePath
    {
        get { return Path.Combine(Application.persistentDataPath, "GameState.dat"); }
    }

    public static void Write(string key, string value)
    {
        pending[key] = value;
    }

    public static void Commit(CommitLevel level)
    {
        string prefix = level == CommitLevel.GAMEPLAY_INIT ? string.Empty : level + "_";
        foreach (string key in pending.Keys.Where(k => k.StartsWith(prefix)).ToList())
        {
            committed[key] = pending[key];
            pending.Remove(key);
        }
        unsaved = true;
        if (level != CommitLevel.GAMEPLAY) Save();
    }

    // Saves what is committed; savePlayerPrefs saves PlayerPrefs with it.
    public static void Flush(bool savePlayerPrefs = false)
    {
        if (unsaved) Save();
        if (savePlayerPrefs) PlayerPrefs.Save();
    }

    // The committed value of key (or the value written since, if uncommitted), null if there is none.
    public static string Read(string key, bool uncommitted)
    {
        string value;
        if (uncommitted && pending.TryGetValue(key, out value)) return value;
        return committed.TryGetValue(key, out value) ? value : null;
    }

    // The committed state as "KEY=value" lines (sent to the server when the player gives up a restore).
    public static object Dump()
    {
        return string.Join("\n", committed.Select(item => item.Key + "=" + item.Value).ToArray());
    }

    public static string IntArrayToString(int[] values)
    {
        return Lib.ToString(values);
    }

    private static int[] StringToIntArray(string text)
    {
        return text.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray();
    }

    // One line per key: "key<TAB>base64(value)", under a first line that is the checksum of the rest.
    private static void Save()
    {
        StringBuilder body = new StringBuilder();
        foreach (KeyValuePair<string, string> item in committed)
        {
            body.Append(item.Key).Append('\t').Append(Convert.ToBase64String(Encoding.UTF8.GetBytes(item.Value ?? string.Empty))).Append('\n');
        }
        string text = body.ToString();
        Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
        File.WriteAllText(FilePath + ".tmp", Checksum.GetHash(text) + "\n" + text);
        File.Move(FilePath + ".tmp", FilePath, true);
        unsaved = false;
    }

    private static bool Load()
    {
        committed.Clear();
        if (!File.Exists(FilePath)) return false;
        string text = File.ReadAllText(FilePath);
        int split = text.IndexOf('\n');
        if (split < 0 || text.Substring(0, split) != Checksum.GetHash(text.Substring(split + 1)))
        {
            Watchdog.LogError("[GameStateManager] saved state is corrupted");
            return false;
        }
        foreach (string line in text.Substring(split + 1).Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
        {
            string[] parts = line.Split('\t');
            committed[parts[0]] = Encoding.UTF8.GetString(Convert.FromBase64String(parts[1]));
        }
        return true;
    }

    // Reads the saved state and puts it back into Game, through its setters in restore mode. False if there is no
    // saved state, it is corrupted, or it cannot be applied.
    public static bool Restore()
    {
        if (!Load()) return false;
        try
        {
            GameJSON.NewLogin.Data loginData = null;
            Apply("API_CONFIG_JSON", v => Game.SetConfig(JsonReader.Deserialize<GameJSON.Config>(v), true));
            Apply("RUNTIME_STATIC_JSON", v => Game.SetGameStaticData(JsonReader.Deserialize<GameJSON.GameStaticData>(v), true));
            Apply("API_DATA_JSON", v => Game.NewSetData(loginData = JsonReader.Deserialize<GameJSON.NewLogin.Data>(v), true));
            Apply("RUNTIME_NEW_STAGE_JSON", v => Game.NewSetStageData(JsonReader.Deserialize<GameJSON.StageData.Data>(v), loginData, true));
            Apply("RUNTIME_USER_JSON", v => Game.NewSetUser(JsonReader.Deserialize<GameJSON.BaseJson>(v), true));
            Apply("RUNTIME_USER_COMPLETED_STAGES", v => Game.SetCompletedStage(StringToIntArray(v), true));
            Apply("RUNTIME_USER_COMPLETED_FLOORS", v => Game.SetCompletedFloor(StringToIntArray(v), true));
            Apply("RUNTIME_USER_PLAYED_FLOORS", v => Game.SetPlayedFloor(StringToIntArray(v), true));
            Apply("RUNTIME_USER_LOCKED_FLOORS", v => Game.SetLockedFloor(StringToIntArray(v), true));
            Apply("RUNTIME_USER_COLLECTED_MONSTER_IDS", v => Game.SetCollectedMonster(StringToIntArray(v), true));
            Apply("RUNTIME_USER_APPEARED_MONSTER_IDS", v => Game.SetAppearedMonster(StringToIntArray(v), true));
            Apply("RUNTIME_DATA_CURRENT_ZONE", v => Game.SetCurrentZone(int.Parse(v), true));
            Apply("RUNTIME_DATA_CURRENT_STORY", v => Game.SetCurrentStory(int.Parse(v), true));
            Apply("RUNTIME_DATA_CURRENT_STAGE", v => Game.SetCurrentStage(Game.database.stages[int.Parse(v)], true));
            Apply("RUNTIME_DATA_CURRENT_FLOOR", v => Game.SetCurrentFloor(Game.database.floors[int.Parse(v)], true));
            Apply("RUNTIME_DATA_CURRENT_SELECTED_HELPER", v => Game.SetCurrentSelectedHelper(v == string.Empty ? null : new Helper(v.Split('|')), true));
            Apply("RUNTIME_DATA_CURRENT_TEAM_INDEX", v => Game.SetCurrentTeamIndex(int.Parse(v), true));
            Apply("RUNTIME_DATA_OVERRIDE_TEAM", v => { if (v != string.Empty) Game.SetOverrideTeam(StringToIntArray(v), true); });
            Apply("RUNTIME_DATA_CURRENT_FLOOR_SCRIPTS", v => Game.SetCurrentFloorScripts(JsonReader.Deserialize<GameJSON.FloorEnter.Data>(v), true));
            Apply("RUNTIME_DATA_CURRENT_FLOOR_WAVES", v => Game.SetCurrentFloorWaves(JsonReader.Deserialize<GameJSON.Wave[]>(v), true));
            Apply("RUNTIME_DATA_CURRENT_FLOOR_HASH", v => Game.SetFloorHash(v, true));
            Apply("GAMEPLAY_DATA_CURRENT_WAVE", v => Game.SetCurrentWaveIndex(int.Parse(v), true));
            Apply("GAMEPLAY_DATA_ALL", v => Game.SetGamePlayData(v, true));
            Apply("GAMEPLAY_DATA_DUNGEON_WAYPOINT", v => Game.SetGamePlayDungeonWayPointData(StringToIntArray(v).ToList(), true));
            Apply("GAMEPLAY_DATA_DUNGEON_TAG", v => Game.SetGamePlayDungeonTagData(v.Split(',').ToList(), true));
            Apply("GAMEPLAY_DATA_OVERRIDE", v => Game.SetGamePlayOverrideData(v, true));
            Apply("GAMEPLAY_DATA_DECREASE_CD", v => Game.runtimeData.gamePlayDecreaseCD = v);
            return true;
        }
        catch (Exception ex)
        {
            Watchdog.LogException(ex);
            return false;
        }
    }

    private static void Apply(string key, Action<string> set)
    {
        string value;
        if (committed.TryGetValue(key, out value)) set(value);
    }
}
