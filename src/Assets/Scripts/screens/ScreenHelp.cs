/*
 * Shows level icons in a paged 4-by-3 grid that scrolls sideways page by page. Start builds only
 * page 0; Shift builds each further page the first time it is reached. Shift then slides
 * ScrollGroup so the current page sits in view and updates the page label and arrow buttons.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ScreenHelp : ScreenBase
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
    /// <summary>
    /// One list of buttons per page built so far, in page order.
    /// </summary>
    private List<List<SpriteButtonFrame>> Pages;

    protected override void Start()
    {
        LabelTitle.text = Loc.GetString("HELP");
        LevelIcons = Reg.CachedIcons;
        Pages = new List<List<SpriteButtonFrame>>();
        Pages.Add(PlacePage(0));
        base.Start();
    }

    protected override void Close()
    {
        OpenScene("ScreenMain", true);
    }

    private List<SpriteButtonFrame> PlacePage(int _num)
    {
        List<SpriteButtonFrame> Page = new List<SpriteButtonFrame>();
        SpriteButtonFrame sb;
        for (int i = 0; i < PicsOnPage; i++)
        {
            // Page 0's first slot reuses the scene's template button, and every other slot is a
            // clone under ScrollGroup.
            sb = _num == 0 && i == 0 ? LevelButton : Instantiate(LevelButton, ScrollGroup.transform);
            // Column is i % 4 and row is i / 4, each page offset by ShiftWidth. For example, page
            // 1 slot 5 sits at column 1, row 1: x = Offset_X + 13.66 + 2.56 + group x, y =
            // Offset_Y - 1.85. It shows icon 1 * 12 + 5 = 17.
            sb.transform.position = new Vector2(Offset_X + ShiftWidth * _num + i % 4 * Shift_X + ScrollGroup.gameObject.transform.position.x,
                Offset_Y + i / 4 * Shift_Y);
            sb.SetIcon(_num * PicsOnPage + i, LevelIcons[_num * PicsOnPage + i]);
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

    public void Shift(int _direction)
    {
        if (_direction != 0)
        {
            CurrentPage += _direction;
            // Since each step is ±1, pages are built in order and only the first visit to a page
            // creates it.
            if ((Pages.Count < CurrentPage + 1) && (CurrentPage > 0))
            {
                Pages.Add(PlacePage(CurrentPage));
            }
            // Stopping first lets a quick second click restart the slide from wherever the group
            // currently is.
            iTween.Stop(ScrollGroup.gameObject);
            iTween.MoveTo(ScrollGroup.gameObject, iTween.Hash(
                "x", -CurrentPage * ShiftWidth,
                "time", 0.9f,
                "easetype", iTween.EaseType.easeInCubic
                ));
        }
        // A zero direction only refreshes the label and arrows. The left arrow hides on page 0 and
        // the right arrow hides on the last page.
        LabelPages.text = string.Empty + (CurrentPage + 1) + "/" + NumPages;
        ButtonLeft.gameObject.SetActive(CurrentPage == 0 ? false : true);
        ButtonRight.gameObject.SetActive(CurrentPage == NumPages - 1 ? false : true);
    }
}
