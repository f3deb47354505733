/*
 * Makes each prefab carrying it declare a Type; an object left at NONE logs an error and destroys
 * itself in Awake.
 */
using UnityEngine;

public class PrefabIdentifier : MonoBehaviour
{
    public enum Type
    {
        NONE = 0
        , MENU_OPTION_DUNGEON = 1001
        , MENU_OPTION_STAGE = 1002
        , MENU_OPTION_BASIC = 1003
        , MENU_OPTION_CARD = 1004
        , MENU_OPTION_PLAYER = 1005

        , AUDIO_SOURCE_TEMPLATE = 8001
    }

    public Type type;

    private void Awake()
    {
        if (type == Type.NONE)
        {
            Watchdog.LogError("Missing Identifier, destroy the prefab");
            Destroy(gameObject); return;
        }
    }
}
