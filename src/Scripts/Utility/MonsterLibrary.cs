/*
 * Scene singleton that holds monster templates and icon textures. Awake registers it, and
 * getInstance returns it, logging a message and returning null if Awake has not run.
 */
using UnityEngine;
using System.Collections.Generic;

public class MonsterLibrary : MonoBehaviour
{
    #region vars
    public List<Monster> templateMonster = new List<Monster>();
    public Texture2D[] mon_icon;
    public Texture2D remove_icon;
    public bool dirty = false;

    public static MonsterLibrary _monLib;
    #endregion

    #region callbacks
    public void Awake()
    {
        _monLib = this;
    }
    #endregion

    #region accessors
    /// <returns>The instance.</returns>
    public static MonsterLibrary getInstance()
    {
        if (_monLib == null)
        {
            Watchdog.Log("WTF");
        }
        return _monLib;
    }

    /// <returns>The icon.</returns>
    /// <param name="id">Identifier.</param>
    public Texture2D getIcon(int id)
    {
        // Only the first three icons are used: id 7 gives index 1. A negative id leaves a negative
        // remainder (-1 gives -1), and indexing then throws.
        id %= 3;
        return mon_icon[id];
    }
    /// <returns>The monster.</returns>
    /// <param name="templateID">Template identifier.</param>
    public Monster getTemplateMonster(int templateID)
    {
        // The id is used directly as a list index, so an out-of-range id throws
        // ArgumentOutOfRangeException.
        return templateMonster[templateID];
    }
    #endregion
}
