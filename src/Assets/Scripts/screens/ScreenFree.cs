/*
 * Shows a paged grid of level icons for free play, 12 per page, laid out side by side inside
 * ScrollGroup and scrolled by moving that group. Start makes sure Reg.FreeLevels exists, builds
 * every page with PlacePage, then jumps instantly to the page that holds Reg.LevelToLoad.
 * PlacePage reads Reg.FreeLevels to set each button's lock and tick, and it also changes those
 * entries. Start then calls Reg.SaveGame so the changes are saved. Shift moves the group, either
 * by an instant offset or by an iTween animation, and it updates the page label and the arrow
 * buttons.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ScreenFree : ScreenBase
{
    [SerializeField]
    private SpriteButtonFrame LevelButton;
    [SerializeField]
    private GameObject ScrollGroup;
    [SerializeField]
    private SpriteButton ButtonLeft;
    [SerializeField]
    private SpriteButton ButtonRight;
    [SerializeField]
    private TextMesh LabelPages;
    [SerializeField]
    private TextMesh LabelTitle;

    private float Shift_X = 2.56f;
    private float Shift_Y = -1.85f;
    private float Offset_X;
    private float Offset_Y;

    private int NumPages = 10;
    private int PicsOnPage = 12;
    private int CurrentPage;

    private float ShiftWidth = 13.66f;

    private Sprite[] LevelIcons;
    private List<List<SpriteButtonFrame>> Pages;

    protected override void Start()
    {
        Reg.PreCaching("ScreenFree");
        Reg.IsFree = true;
        // On first entry, every level starts at state 0, and the info window is opened half a
        // second later through Invoke by method name.
        if ((Reg.FreeLevels == null) || (Reg.FreeLevels.Length == 0))
        {
            Reg.FreeLevels = new int[Reg.LevelsTotal];
            Invoke("OpenFreeInfo", 0.5f);
        }
        LabelTitle.text = Loc.GetString("CHOOSE_LEVEL");
        // Four columns spaced 2.56 apart start at -3.84, which centres them around x = 0.
        Offset_X = -1.5f * Shift_X;
        Offset_Y = 1.7f;
        LevelIcons = Reg.CachedIcons;
        Pages = new List<List<SpriteButtonFrame>>();
        for (int i = 0; i < NumPages; i++)
        {
            Pages.Add(PlacePage(i));
        }
        base.Start();
        // Integer division picks the page, so level 13 gives (13-1)/12 = 1, which is the second
        // page.
        Shift((Reg.LevelToLoad - 1) / PicsOnPage, true);
        Reg.SaveGame();
    }

    protected override void Close()
    {
        Reg.LevelToLoad = 1;
        OpenScene("ScreenMain", true);
    }

    private List<SpriteButtonFrame> PlacePage(int _num)
    {
        List<SpriteButtonFrame> Page = new List<SpriteButtonFrame>();
        SpriteButtonFrame sb;
        for (int i = 0; i < PicsOnPage; i++)
        {
            int num = _num * PicsOnPage + i;
            // The serialized LevelButton becomes the first slot of page 0, and every other slot is
            // a clone placed under ScrollGroup.
            sb = _num == 0 && i == 0 ? LevelButton : Instantiate(LevelButton, ScrollGroup.transform);
            // Columns come from i % 4 and rows from i / 4. On page 1 with i = 5, x = -3.84 + 13.66
            // + 2.56 = 12.38 plus the group's x, and y = 1.7 - 1.85 = -0.15.
            sb.transform.position = new Vector2(Offset_X + ShiftWidth * _num + i % 4 * Shift_X + ScrollGroup.gameObject.transform.position.x,
                Offset_Y + i / 4 * Shift_Y);
            // A level is locked when its 1-based number is at least Reg.LevelMax.
            sb.SetLock(num + 1 >= Reg.LevelMax);
            sb.SetIcon(num, LevelIcons[num]);
            sb.SetTick(Reg.FreeLevels[num] > 0, Reg.FreeLevels[num] == 1);
            // State 1 gets the second tick flag once and then becomes 2, so the flag shows only on
            // the first visit after that level was marked.
            if (Reg.FreeLevels[num] == 1) { Reg.FreeLevels[num] = 2; };
            Page.Add(sb);
        }
        return Page;
    }

    public void ShiftLeft()
    {
        Shift(-1);
    }

    public void ShiftRight()
    {
        Shift(1);
    }

    public void Shift(int _direction, bool _instant = false)
    {
        if (_direction != 0)
        {
            CurrentPage += _direction;
            // Pages are added only when CurrentPage goes past the pages already built.
            if ((Pages.Count < CurrentPage + 1) && (CurrentPage > 0))
            {
                Pages.Add(PlacePage(CurrentPage));
            }
            if (_instant)
            {
                // The instant jump adds an offset to the current position. The animated path below
                // sets an absolute x instead.
                ScrollGroup.gameObject.transform.position += new Vector3(-CurrentPage * ShiftWidth, 0, 0);
            }
            else
            {
                iTween.Stop(ScrollGroup.gameObject);
                iTween.MoveTo(ScrollGroup.gameObject, iTween.Hash(
                    "x", -CurrentPage * ShiftWidth,
                    "time", 0.9f,
                    "easetype", iTween.EaseType.easeInCubic
                    ));
            }
        }
        // Shows the 1-based page over the total, for example "2/10".
        LabelPages.text = string.Empty + (CurrentPage + 1) + "/" + NumPages;
        ButtonLeft.gameObject.SetActive(CurrentPage == 0 ? false : true);
        ButtonRight.gameObject.SetActive(CurrentPage == NumPages - 1 ? false : true);
    }

    public void OpenLevel()
    {
        OpenScene("ScreenMosaics", false);
    }

    public void OpenLockedInfo()
    {
        WInfo wm = (UnityEngine.Object.Instantiate(Resources.Load("WindowInfo")) as GameObject).GetComponentInChildren<WInfo>();
        wm.Text = Loc.GetString("FREE_LOCKED");
    }

    public void OpenFreeInfo()
    {
        WInfo wm = Instantiate(Resources.Load<WInfo>("WindowInfo"));
        wm.Text = Loc.GetString("FREE_INFO");
    }
}
