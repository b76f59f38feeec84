/*
 * Main menu screen. Start clears the player name, precaches "Main", loads the logo image from
 * streaming assets and shows a welcome line or a name-entry window. Each frame the child sprites
 * drift against the mouse for a parallax effect. Its public handlers open other screens through
 * OpenScene, or open windows as children of this screen.
 */
using System;
using System.IO;
using UnityEngine;

public class ScreenMain : ScreenBase
{
    [SerializeField]
    private TextMesh WelcomePlayer;

    /// <summary>
    /// All child sprite renderers in hierarchy order. The index sets how strongly each one follows
    /// the mouse.
    /// </summary>
    private SpriteRenderer[] GroupParallax;

    protected override void Start()
    {
        Reg.PlayerName = null;

        Reg.PreCaching("Main");

        SetLogo();
        GroupParallax = GetComponentsInChildren<SpriteRenderer>();
        UpdatePlayer();
        base.Start();
    }

    private void SetLogo()
    {
        byte[] img = File.ReadAllBytes(Application.streamingAssetsPath + "/gfx/logo/game_logo.png");
        // LoadImage replaces the 2x2 placeholder with the file's real size, and the sprite is
        // built with a centred pivot from that size.
        Texture2D tex = new Texture2D(2, 2, TextureFormat.ARGB32, false);
        tex.LoadImage(img);
        tex.name = "logo";
        SpriteRenderer logo = GameObject.Find("game_logo").GetComponent<SpriteRenderer>();
        if ((tex != null) && (logo != null))
        {
            logo.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
        }
    }

    void Update()
    {
        // The drift stops while time is paused.
        if (Time.timeScale != 0 && GroupParallax != null)
        {
            for (int i = 0; i < GroupParallax.Length; i++)
            {
                SpriteRenderer spr = GroupParallax[i];
                // Each frame moves a sprite a tenth of the way toward -i * 0.02 * mouse / 13.66 on
                // x (7.68 on y). For example, i = 5 and mouse x = 13.66 settle at x = -0.1, while
                // sprite 0 stays at 0.
                spr.transform.position = new Vector2(spr.transform.position.x - (i * 0.02f * Reg.MousePos.x / 13.66f + spr.transform.position.x) / 10,
                        spr.transform.position.y - (i * 0.02f * Reg.MousePos.y / 7.68f + spr.transform.position.y) / 10);
            }
        }
    }

    public void UpdatePlayer()
    {
        // When no current player data is found, the welcome text is cleared and an edit window is
        // opened with DisableCancel called on it.
        if (Reg.GetCurrentPlayerData())
        {
            WelcomePlayer.text = Loc.GetString("WELCOME") + " <color=#ffffaa>" + Reg.PlayerName + "</color>!";
        }
        else
        {
            WelcomePlayer.text = string.Empty;
            Instantiate(Resources.Load<WEdit>("WindowEdit"), transform).DisableCancel();
        }
    }

    public void OpenMap()
    {
        // Opened without a fade; ScreenBase still waits one blend time before AfterHide.
        OpenScene("ScreenMap", false);
    }

    public void OpenProfiles()
    {
        Instantiate(Resources.Load<WProfiles>("WindowProfiles"), transform);
    }

    public void OpenSettings()
    {
        Instantiate(Resources.Load<WSettings>("WindowSettings"), transform);
    }

    public void OpenFree()
    {
        OpenScene("ScreenFree", false);
    }

    public void OpenHelp()
    {
        WHelp wh = Instantiate(Resources.Load<WHelp>("WindowHelp"), transform);
        wh.Run(-1);
    }

    public void OpenExit()
    {
        // The window is created at the scene root. OK is set to call ApplicationQuit on this
        // object by name, so that method's name must not change.
        WConfirm wm = (UnityEngine.Object.Instantiate(Resources.Load("WindowConfirm")) as GameObject).GetComponentInChildren<WConfirm>();
        wm.Text = Loc.GetString("CONFIRM_QUIT");
        wm.TargetScene = gameObject;
        wm.OnOK = "ApplicationQuit";
    }

    public void ApplicationQuit()
    {
        Application.Quit();
    }
}
