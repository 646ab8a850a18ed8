using UnityEngine;
using System.Collections.Generic;

public class GameResources : MonoBehaviour
{
    public static GameResources instance;

    /// <summary>Rank sprites indexed by level.</summary>
    public Sprite[] RankSprites;
    public float baseExp = 100;
    public List<Weapon> GameWeapons = new List<Weapon>();

    void Awake()
    {
        instance = this;
    }

    /// <summary>A locked cursor is hidden.</summary>
    public bool CursorLocked
    {
        get { return Cursor.lockState == CursorLockMode.Locked; }
        set
        {
            Cursor.lockState = value ? CursorLockMode.Locked : CursorLockMode.None;
            Cursor.visible = !value;
        }
    }

    /// <summary>Levels past either end of the array get its first or last sprite.</summary>
    public Sprite GetRankSpriteByLevel(int level)
    {
        return RankSprites[Mathf.Clamp(level, 0, RankSprites.Length - 1)];
    }
}
