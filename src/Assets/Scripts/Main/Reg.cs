using UnityEngine;
using UnityEngine.UI;
using System;
using System.IO;
using Random = UnityEngine.Random;
using SaveGameFree;


// =================== class Reg ===================
//
public class Reg : MonoBehaviour
{
    public enum CursorTypes { Normal, Cross, Hammer, Area };


    // -- Static export --
    public static int Native_W = -1;   // Native screen resolution
    public static int Native_H = -1;      
    public static Camera  Camera;
    public static WPause  wPause;

    public static float CellSize = 0.4f;
    public static float CellsStartX = -3.77f;
    public static float CellsStartY = 2.12f;
    public static float CellsOffX   = CellsStartX;
    public static float CellsOffY   = CellsStartY;
   
    public static int[] BuffsCooldowns = {90,120,150}; // times of cooldowns on buffs
    
    // Colors (Light)
    public static Color[] Colors = {
        new Color32(0x88,0x88,0x88,0xFF),new Color32(0xFF,0x11,0x11,0xFF),new Color32(0xdf,0x6f,0x18,0xFF),new Color32(0xff,0xdc,0x00,0xFF),
        new Color32(0x20,0x9e,0x08,0xFF),new Color32(0x19,0xe0,0xd7,0xFF),new Color32(0x33,0x44,0xdd,0xFF),new Color32(0x9b,0x24,0xd6,0xFF),
        new Color32(0x96,0x46,0x32,0xFF),new Color32(0x99,0x99,0x99,0xFF),new Color32(0xFF,0x77,0x77,0xFF),new Color32(0xFF,0xAA,0x55,0xFF),
        new Color32(0x77,0xEE,0x88,0xFF),new Color32(0x55,0xCC,0xFF,0xFF),new Color32(0x99,0x22,0xEE,0xFF),new Color32(0xFF,0xEE,0xEE,0xFF)
    };
    public static Color[] ColorsB = {
        ToColor(0x334455),new Color32(0xc0,0x2a,0x2a,0xFF),new Color32(0xdf,0x6f,0x18,0xFF),new Color32(0xeb,0xc4,0x0b,0xFF),
        new Color32(0x20,0x9e,0x08,0xFF),new Color32(0x19,0xcc,0xcc,0xFF),new Color32(0x29,0x7e,0xbb,0xFF),new Color32(0x9b,0x24,0xd6,0xFF),
        new Color32(0x5E,0x04,0x04,0xFF),ToColor(0x999999),ToColor(0xFF7777),ToColor(0xFFAA55),ToColor(0x66DD77),ToColor(0x22DDEE),ToColor(0x9922EE),ToColor(0xFFEEEE)
    };
    // Colors Dark 
    public static Color[] ColorsD = {
        ToColor(0x334455),ToColor(0xFF99AA), new Color32(0xE9,0x80,0x45,0xFF), new Color32(0xFF,0xe6,0x20,0xFF),
        ToColor(0x99ED55),new Color32(0x64,0xFa,0xFa,0xFF),new Color32(0xAA,0xCC,0xFF,0xFF),new Color32(0xf0,0x8c,0xFF,0xFF),
        new Color32(0xd2,0x64,0x3c,0xFF),ToColor(0x999999),ToColor(0xFF7777),ToColor(0xFFAA55),ToColor(0x77EE88),ToColor(0x55CCFF),ToColor(0x9922EE),ToColor(0xFFEEEE)
    };
    public static Color[] ColorsFlash = {
        new Color(0,0.7f,1), new Color(1,0,0.7f), new Color(0.2f,1,0.2f), // cyan, pink, green
    };

    public static int ChainMax = 20; // max count in combo
    public static int ChainLength = 0;
    public static int ChainLengthPrev = -1;
    public static int dx = 0;
    public static int dy = 0;
    public static string ScenePrev = null; // previous scene name
    public static int LevelCurrent = 1;    // current level number
    public static int LevelToLoad = 1;     // current level number
    public static int LevelMax = 1;        // max level number
    public static int LevelsTotal = 120;
    public static float BlendDuration = 0.5f; // duration in blend effect (sec)
    public static float ScrollDuration = 0.5f; // duration in one step (sec)
    public static float WheelDuration = 1.8f;     // defalt duration of rotation wheel
    public static int CoinsInc = 10;           // number of extra coins after completed level


    public static bool PreCache = false;  // if true cache is filled
    public static int ComixCurrent = 1;

    public static int CountProfiles = 6;  // max number of save files
    public static string saveFileName = "save"; // base name for save files
    public static string PlayerName = "Cheater"; // current profile name
    public static float VolumeMusic = 0.5f;  // Background music volume
    public static float VolumeSound = 0.5f;  // Sound effects volume
    public static bool  Fullscreen = true;   // fullscreen mode
    public static bool  SystemCursor = false;// system cursor
    public static bool  ExpertMode = false;  // No extra colors
    public static Vector2 Coins = Vector2.zero; // x: the bank, y: the bank last shown
    public static int[] LevelStars = new int[LevelsTotal]; // current stars on level
    public static int[] LevelHints = new int[LevelsTotal]; // completed hint levels
    public static int[] LevelMists = new int[LevelsTotal]; // completed mistake levels
    public static int[] UpBuffs = new int[4];     // here we keep upgrades of bonuses
    public static int[] UpDecors = new int[20];   // here we keep upgrades of decors
    public static int[] UpTrophies = new int[10];    // here we keep trophy attributes
    public static int[] FreeLevels;               // here we keep free levels
    public static int[] Comixes = new int[7];     // state of comix [1..6]
    public static int Tileset = 3;                // last tileset 

    // Export
    public static bool CheatMode = false;   // cheat to open everything
    public static AudioSource AudioSound;   // look to init
    public static AudioSource AudioMusic;   // look to init
    public static AudioClip SndClick;       // can't find effects

    public static bool ChangingFullscreen = false;

    // ---

    public static int[,] Matrix = null;        // matrix of level
    public static int Matrix_X = -1;           // dimension of matrix X
    public static int Matrix_Y = -1;           // dimension of matrix Y

    public static Vector3 MousePoint = new Vector3(0f, 0f, 0f);
    public static Vector3 MousePos = new Vector3(0f, 0f, 0f);
    public static Cell ChainFirst = null;   // First colored cell in combo
    public static Cell ChainLast = null;    // Last colored cell in combo
    public static bool IsFree = false;      // It is free state of mouse 

    public static bool ScrollUp = false;    // scrolling up?
    public static float ScrollPosition = -1f; // position of scroller

    public static WIngame WIngameCached; // save objects forever
    public static WUpgradePopup WindowUpgradeCached;
    public static Sprite[] DecorSpritesCached;   // all decors
    public static Sprite[] CachedIcons;          // all images of levels
    public static Sprite[] CachedUpgrades;          // all images of upgrades
    public static Sprite[] CachedBonuses;          // all images of bonuses
    public static Sprite[] CachedTrophies;         // all images of trophies
    public static Sprite CachedBackMap;

    public static string IsComixNext(string _scene_name) { // check comix after map
        if (_scene_name == "ScreenMap") { // except Task screen
            int comix = Config.Tasks[Reg.LevelMax - 1].comix; // task comix
            if (comix != 0 && Comixes[comix] == 0) { // if it was not played
                Comixes[comix] = 1; // play a comix
                ComixCurrent = comix;
                ComixAfter = _scene_name; // ... and then go there
                return "ScreenComix";
            }
        }
        return _scene_name;
    }

    public static string IsStoryNext() { // check story message after comix
        int comix = Config.Tasks[LevelMax - 1].comix; // task comix
        if (comix != 0 && Comixes[comix] == 1) { // if it was played, but no story was shown
            Comixes[comix] = 2; // now there is no story
            return Loc.GetString("AFTER_COMICS_"+comix);
        }
        return null;
    }


    public static string ComixAfter = null;




    //=====================
    // Caching
    //=====================

    public static void PreCaching(string _source) { // build image lists for future use
        if (PreCache) return;
        print("Start Precaching: "+_source);
        PreCache = true; 
        Native_W = Screen.currentResolution.width; Native_H = Screen.currentResolution.height;
        DecorSpritesCached = Resources.LoadAll<Sprite>("decor");
        WindowUpgradeCached = Resources.Load<WUpgradePopup>("WindowUpgradePopup");
        WIngameCached = Resources.Load<WIngame>("WindowIngame");        
        CachedIcons = Resources.LoadAll<Sprite>("icons");
        CachedUpgrades = Resources.LoadAll<Sprite>("upgrades");
        CachedBonuses = Resources.LoadAll<Sprite>("buffs");
        CachedBackMap = Resources.Load<Sprite>("backmap");
        CachedTrophies = Resources.LoadAll<Sprite>("trophy");
        SndClick = Resources.Load<AudioClip>("snd_click");

        AudioSound = GameObject.Instantiate(Resources.Load<AudioSource>("AudioSource"));
        AudioMusic = GameObject.Instantiate(Resources.Load<AudioSource>("AudioSource"));
        AudioMusic.GetComponent<AudioListener>().enabled = true;

        AudioSound.name = "AudioSound";
        AudioMusic.name = "AudioMusic";
        GameObject.DontDestroyOnLoad(AudioSound);
        GameObject.DontDestroyOnLoad(AudioMusic);        
        Loc.Init();
        Config.ReadMapConfig();
    }
    

    //=====================
    //  Save Support 
    //=====================


    public static void CheckExistentSaves() // renumber existing saves to close the gaps
    {
        int dst = 0;
        for (int i = 0; i < CountProfiles; i++) 
        {
            if (File.Exists( Path.Combine(Saver.MySavingPath, saveFileName + i + ".sav" ))) {
                string src = Path.Combine(Saver.MySavingPath, saveFileName + i + ".sav");
                string dest = Path.Combine(Saver.MySavingPath, saveFileName + (dst++) + ".sav");
                if (src != dest) {
                    File.Move(src, dest);
                }
            } 
        }       
    }
    

    /// <summary>
    ///  check the existent save files
    ///  find a file with highest ID and get a current profile
    /// </summary>
    public static bool GetCurrentPlayerData()
    {
        Saver.InitializeDefault();
        CheckExistentSaves();
        PlayerName = null;
        
        int id = 0;
        for (int i = 0; i < CountProfiles; i++) {            
            if (File.Exists(Path.Combine(Saver.MySavingPath, saveFileName + i + ".sav"))) {
                SaveData data = Saver.Load<SaveData>(saveFileName + i);
                if (data != null)
                    if (data.ID >= id) {
                        id = data.ID;
                        PlayerNum = i;
                        PlayerName = data.PlayerName;
                    }
            }
        }
        if (PlayerName != null) LoadGame();
        return PlayerName != null;
    }


    // loading a previous player data
    public static void LoadGame() {
        PlayerData = Saver.Load<SaveData>(saveFileName+PlayerNum);
        PlayerData.Load();
    }

    // save a current state
    public static void SaveGame() {
        if (PlayerData!=null) {
            PlayerData.Save();
            Saver.Save(PlayerData, saveFileName+PlayerNum);
        }
    }

    public static int PlayerNum = 0;
    public static SaveData PlayerData = null;


    //=======================
    // Cursor
    //=======================
    

    // set cursor on|off
    public static void SetCursor(bool _system, int _type = 0) {
        SystemCursor = _system;
        if (_system) Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto); // system
        else {
            Texture2D cur = Resources.Load<Texture2D>("cur"+_type);
            Cursor.SetCursor(cur, Vector2.zero, CursorMode.ForceSoftware); // game
        }
    }

    //=======================
    // Display resolution
    //=======================

    // switch fullsreen|window mode
    public static void SetFullscreen(bool _fullscreen, bool _delay = false) {
        Fullscreen = _fullscreen;
        if (Fullscreen) Screen.SetResolution(Native_W, Native_H, Fullscreen);
        else Screen.SetResolution(1366, 768, Fullscreen);
    }


    //=======================
    // Common stuff
    //=======================

    // get copy of userdata field
    public static int Bank { 
        get { return (int)Coins.x; } 
        set { Coins.x = value; } }
    

    // ------------------
    //  Coord conversion
    // ------------------

    // Convert screen coords to unity
    public static Vector2 UnityPos(float _x, float _y) {
        return new Vector2((_x - 1366/2)/100f, (768/2 - _y)/100f);
    }    
    
    // Convert screen coords to unity
    public static float UnityX(float _x) {
        return (_x - 1366/2)/100f;
    }

    // Convert screen coords to unity
    public static float UnityY(float _y) {
        return (768/2 - _y)/100f;
    }


    // Convert hex color to Color32
    public static Color32 ToColor( int HexVal) {
        byte R = (byte)((HexVal >> 16) & 0xFF);
        byte G = (byte)((HexVal >> 8) & 0xFF);
        byte B = (byte)((HexVal) & 0xFF );
        return new Color32(R, G, B, 255);
    }
    

    // ---

    public static float VSound {   // get sound and music volume
        get { return VolumeSound; }
        set { AudioSound.volume = VolumeSound = value; } 
    } 
    
    public static float VMusic { // sound and music volume
        get { return VolumeMusic; }
        set { AudioMusic.volume = VolumeMusic = value; }
    }


    public static void PlaySound(string _name) { // it doesnt work for right music like the other sounds
        if (AudioSound != null)
            AudioSound.PlayOneShot(Resources.Load<AudioClip>(_name), VolumeSound);
    }
    

    public static void PlaySound(string _name, float _delay) { // it works slow
        if (AudioSound == null) return;
            AudioSound.clip = Resources.Load<AudioClip>(_name);
            AudioSound.volume = VolumeSound;
             AudioSound.PlayDelayed(_delay);
    }


    public static void PlaySound(string _name, Vector3 _pos) { // audiosourse is empty so it is lost after scene loading
            AudioSource.PlayClipAtPoint(Resources.Load<AudioClip>(_name), Camera.ViewportToWorldPoint(_pos), VolumeSound);
    }


	public static void SetTunedTextWidth(Text _txt)
    {
		while (_txt.preferredWidth > _txt.rectTransform.rect.width)
            _txt.fontSize--;
	}


    void Update() { // the pointer in the world and the cell under it
        if (Camera.main == null) return;
        MousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        MousePoint = new Vector3((float)Math.Floor((MousePos.x - CellsOffX) / CellSize + 0.5f), (float)Math.Floor((CellsOffY - MousePos.y) / CellSize + 0.5f));
    }

    void OnApplicationFocus(bool _focus) { // the game loses focus: pause
        if (!_focus && wPause == null) wPause = Instantiate(Resources.Load<WPause>("WindowPause"));
    }


}
