/*
 * Holds one profile in serializable form and copies it to and from the static state in Reg. Save
 * copies Reg's settings and progress into the fields before writing, Load pushes the fields back
 * into Reg, and Init resets progress in both at once. Arrays are assigned by reference, so after
 * any of these calls the object and Reg share the same array instances. ID and PlayerName are set
 * only by the constructor and are never copied to or from Reg.
 */
using System;
using UnityEngine;

/// <summary>
/// Marked Serializable so Saver can write and read its public fields.
/// </summary>
[Serializable]
public class SaveData
{
    public int ID;                  // serial id for current profile
    public string PlayerName = "Player";       // profile name
    public int LevelCur = 1;            // Level Current
    public int LevelMax = 1;            // Etc
    public float VolumeSound = 0.5f;
    public float VolumeMusic = 0.5f;
    public bool Fullscreen = true;
    public bool SystemCursor;
    public bool ExpertMode;
    public Vector2 Coins = Vector2.zero;
    public int[] LevelStars;
    public int[] LevelHints;
    public int[] LevelMists;
    public int[] FreeLevels;
    public int[] UpBuffs;               
    public int[] UpDecors;    
    public int[] UpTrophies;
    public int[] Comixes;
    public int Tileset = 3;            

    /// <summary>
    /// Because Init writes into Reg, even this parameterless constructor resets the global progress
    /// held in Reg.
    /// </summary>
    public SaveData() // creates default profile
    {
        Init();
    }


    public SaveData(int _pid, string _pname) // makes a new profile with new name
    {
        ID = _pid;
        PlayerName = _pname;
        Init();        
    }

    public void Save()
    {
        VolumeMusic = Reg.VolumeMusic;
        VolumeSound = Reg.VolumeSound;
        Fullscreen  = Reg.Fullscreen;
        SystemCursor = Reg.SystemCursor;
        ExpertMode = Reg.ExpertMode;
        Tileset     = Reg.Tileset;        
        Coins       = Reg.Coins;
        LevelStars  = Reg.LevelStars;
        LevelHints  = Reg.LevelHints;
        LevelMists  = Reg.LevelMists;
        FreeLevels  = Reg.FreeLevels;
        UpBuffs     = Reg.UpBuffs;
        UpDecors    = Reg.UpDecors;
        UpTrophies  = Reg.UpTrophies;
        Comixes     = Reg.Comixes;
        LevelCur    = Reg.LevelCurrent;
        LevelMax    = Reg.LevelMax;
    }


    public void Load()
    {
        // A profile whose LevelStars is null is treated as empty: Init resets both this object and
        // Reg to a new game instead of copying nulls into Reg.
        if (LevelStars == null) { 
            Init(); 
        } else {
            Reg.VolumeMusic = VolumeMusic;
            Reg.VolumeSound = VolumeSound;
            Reg.Fullscreen  = Fullscreen;
            Reg.SystemCursor = SystemCursor;
            Reg.ExpertMode = ExpertMode;
        Reg.Tileset     = Tileset;
            Reg.Coins       = Coins;
            Reg.LevelStars  = LevelStars;
            Reg.LevelHints  = LevelHints;
            Reg.LevelMists  = LevelMists;
            Reg.FreeLevels  = FreeLevels;
            Reg.UpBuffs     = UpBuffs;
            Reg.UpDecors    = UpDecors;
            Reg.UpTrophies  = UpTrophies;
            Reg.Comixes     = Comixes;
            Reg.LevelCurrent= LevelCur;
            Reg.LevelMax    = LevelMax;
        }
        // Runs in both branches, so the cursor matches the loaded or kept SystemCursor setting.
        Reg.SetCursor(Reg.SystemCursor);
    }


    public void Init()
    {
        // Volume, fullscreen and cursor settings are taken from Reg as they stand, so a reset
        // keeps the current options.
        VolumeMusic = Reg.VolumeMusic;
        VolumeSound = Reg.VolumeSound;
        Fullscreen  = Reg.Fullscreen;
        SystemCursor = Reg.SystemCursor;
        ExpertMode = Reg.ExpertMode = false;
        Tileset     = Reg.Tileset = 3;        
        Coins       = Reg.Coins = Vector2.zero;
        LevelStars  = Reg.LevelStars = new int[Reg.LevelsTotal];
        LevelHints  = Reg.LevelHints = new int[Reg.LevelsTotal];
        LevelMists  = Reg.LevelMists = new int[Reg.LevelsTotal];
        // FreeLevels is left null rather than given an empty array.
        FreeLevels  = Reg.FreeLevels = null; 
        UpBuffs     = Reg.UpBuffs = new int[4];
        UpDecors    = Reg.UpDecors = new int[20];
        UpTrophies  = Reg.UpTrophies = new int[10];
        Comixes     = Reg.Comixes = new int[7];
        LevelCur    = Reg.LevelCurrent = 1;
        LevelMax    = Reg.LevelMax = 1;

        // Since the arrays are shared, each pair of assignments writes the same two arrays; -1
        // fills every level's hint and mistake entries, while stars stay at 0.
        for (int i = 0; i < Reg.LevelsTotal; i++) Reg.LevelHints[i] = Reg.LevelMists[i] = LevelHints[i] = LevelMists[i] = -1;
    }

}
