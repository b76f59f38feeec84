/*
 * Drives a picture-book screen that pages through comic stories, one story image and localized
 * text per page, with two page numbers per spread. Start sets the backdrop from shared Reg state,
 * works out how many pages exist, then jumps to the page in Reg.ComixCurrent through SetActualPage
 * and Shift. Every page change goes through Shift, which keeps CurrentPage in range, updates the
 * labels and arrows, and then calls SetContent. PlayComics writes the chosen page back into Reg
 * before opening the comic scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScreenBook : ScreenBase
{
    [SerializeField]
    private SpriteRenderer StoryImage;
    [SerializeField]
    private Sprite[] StoryIcons;
    [SerializeField]
    private Text StoryText;
    [SerializeField]
    private SpriteButton ButtonLeft;
    [SerializeField]
    private SpriteButton ButtonRight;
    [SerializeField]
    private TextMesh NumLeft;
    [SerializeField]
    private TextMesh NumRight;

    private int NumPages = 6;
    private int CurrentPage;

    private List<List<SpriteButtonFrame>> Pages;
    private Text[] Texts;

    protected override void Start()
    {
        BackImage.sprite = Reg.CachedBackMap;
        BackImage.transform.position = new Vector2(BackImage.transform.position.x, Reg.ScrollPosition);
        for (int i = 0; i < Reg.Comixes.Length; i++)
        {
            // NumPages ends as the index of the last positive entry in Reg.Comixes, or keeps 6 if
            // none is positive; {1,1,0,1} gives 3.
            NumPages = Reg.Comixes[i] > 0 ? i : NumPages;
        }
        SetContent();
        SetActualPage();
        ShowGroupUITexts = new List<Text>();
        ShowGroupUITexts.Add(StoryText);
        base.Start();
    }

    protected override void Close()
    {
        OpenScene("ScreenMap", true);
    }

    private void SetContent()
    {
        // Localization keys are 1-based, so page 0 reads AFTER_COMICS_1.
        StoryText.text = Loc.GetString("AFTER_COMICS_" + (CurrentPage + 1));
        StoryImage.sprite = StoryIcons[CurrentPage];
    }

    public void ShiftLeft()
    {
        Shift(-1);
    }

    public void ShiftRight()
    {
        Shift(1);
    }

    public void Shift(int _direction = 0)
    {
        if (_direction != 0)
        {
            CurrentPage += _direction;
            // Keeps CurrentPage within 0 to NumPages-1.
            CurrentPage = CurrentPage < 0 ? 0 : CurrentPage >= NumPages ? NumPages - 1 : CurrentPage;
        }
        // Each page is a two-sided spread, so page 2 shows the numbers 5 and 6.
        NumLeft.text = (CurrentPage * 2 + 1).ToString();
        NumRight.text = (CurrentPage * 2 + 2).ToString();
        ButtonLeft.gameObject.SetActive(CurrentPage == 0 ? false : true);
        ButtonRight.gameObject.SetActive(CurrentPage == NumPages - 1 ? false : true);
        SetContent();
    }

    public void SetActualPage()
    {
        CurrentPage = Reg.ComixCurrent - 1;
        // A direction of 0 only refreshes the labels, arrows and content; the page is not clamped.
        Shift(0);
    }

    public void PlayComics()
    {
        // Stores the page 1-based, matching how SetActualPage reads it.
        Reg.ComixCurrent = CurrentPage + 1;
        Reg.ComixAfter = "ScreenBook";
        OpenScene("ScreenComix", true);
    }
}
