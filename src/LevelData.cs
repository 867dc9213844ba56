/*
 * Serializable settings for one level: a title and description string, the XP it requires, its
 * Reward and an editor fold-out flag. Unlocks has no SerializeField attribute and is private, so
 * Unity does not serialize it. It starts empty, and the getter returns the live list, so callers
 * change it in place.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class LevelData
{
    [SerializeField]
    private bool foldOut;

    [SerializeField]
    private string title = "LEVEL_TITLE";

    [SerializeField]
    private string description = "LEVEL_DESCRIPTION";

    /// <summary>
    /// Defaults to 100 for a new level. Nothing here checks the value against other levels.
    /// </summary>
    [SerializeField]
    private int requiredXP = 100;

    [SerializeField]
    private Reward reward = new Reward();

    private List<Item> unlocks = new List<Item>();

    public string Title
    {
        get
        {
            return this.title;
        }
        set
        {
            this.title = value;
        }
    }

    public string Description
    {
        get
        {
            return this.description;
        }
        set
        {
            this.description = value;
        }
    }

    public bool FoldOut
    {
        get
        {
            return this.foldOut;
        }
        set
        {
            this.foldOut = value;
        }
    }

    public int RequiredXP
    {
        get
        {
            return this.requiredXP;
        }
        set
        {
            this.requiredXP = value;
        }
    }

    public Reward Reward
    {
        get
        {
            return this.reward;
        }
    }

    public List<Item> Unlocks
    {
        get
        {
            return this.unlocks;
        }
    }
}
