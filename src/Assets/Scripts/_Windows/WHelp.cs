using UnityEngine.SceneManagement;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class WHelp : WBase 
{
	[SerializeField]
	Button ButtonLeft;
	[SerializeField]
	Button ButtonRight;
	[SerializeField]
	Text LabelPages;
	[SerializeField]
	GameObject UI;

	float ShiftWidth = 13.66f;
	int SkipCanvases = 2;
	Canvas[] Pages;
	Canvas PagesTweener;	// canvas that is being tweened
	int CurrentPage;
	int NumPages;

	protected override void Start () 
	{

	}

	public void Run(int _first_page = -1)
	{
		// disable main screen Button script when help is run at game start
		if (_first_page < 0)
		{
			_first_page = 0;			// first run at game start
			GetComponent<Button> ().enabled = false;
		}
		else
		{
			var myImage = GetComponent<Image> ();
			myImage.sprite = null;
			myImage.color = new Color(0, 0, 0, 0.5f);
			UI.transform.position -= new Vector3 (0, 5, 0);
		}


		// help window is made of several pieces - pages arranged horizontally are tweened by replacing transform to a left or right
		// the visible area is only half of the screen which is achieved by UIMask
		// first 2 children are tweener window and null (skipped) window, then come the pages, which are counted to constructs labels array

		labels = new string[]{
			"HELP", "1/4",
			"HELP_1_1", "HELP_1_2", "HELP_1_3", "HELP_1_4", "HELP_1_5", "HELP_1_6",
			"HELP_2_1", "HELP_2_2", "HELP_2_3", "HELP_2_4", "HELP_2_5", "HELP_2_6", "HELP_2_7",
			"HELP_3_1", "HELP_3_2", "HELP_3_3", "HELP_3_4",
			"HELP_4_1", "HELP_4_2", "HELP_4_3", "HELP_4_4", "HELP_4_5"
		};

		Pages = GetComponent<CanvasGroup> ().GetComponentsInChildren<Canvas>();		// get window pages begining with 2 skipped (tweener window, null window), thus starts with help children (see labels)
		PagesTweener = Pages [1];

		// rearrange pages of the help screen (window pivots in the middle)
		for (int i = SkipCanvases; i < Pages.Length; i++)		// skip first pages
			Pages[i].transform.position += new Vector3 (ShiftWidth * (i - SkipCanvases), 0, 0);

		NumPages = Pages.Length - SkipCanvases;
		first_window = _first_page + SkipCanvases;	// First page to show

		base.Start ();

		Shift (_first_page, true);
	}

	public void ShiftLeft()
	{
		Shift (-1);
	}

	public void ShiftRight()
	{
		Shift (1);
	}

	public void Shift(int _direction, bool _instant = false)
	{

		if (_instant) {
			CurrentPage = _direction;
			PagesTweener.transform.position = new Vector2 (-CurrentPage * ShiftWidth, 0);
			window = Pages [CurrentPage + SkipCanvases];			// set page to use when closing window
			window.gameObject.SetActive (true);
			HidePages();
		}else if(_direction != 0)
		{
			Reg.PlaySound ("snd_click");
			// change page
			CurrentPage += _direction;

			window = Pages [CurrentPage + SkipCanvases];			// set page to use when closing window
			window.gameObject.SetActive (true);

			// animation
			iTween.Stop (PagesTweener.gameObject);
			iTween.MoveTo (PagesTweener.gameObject,
				iTween.Hash (
					"x", -CurrentPage * ShiftWidth,			// screen width / ppu
					"time", 0.9f,
					"easetype", iTween.EaseType.easeInOutCubic,
					"oncomplete", "HidePages",
					"oncompletetarget", gameObject
				));
		}

		// update Label and buttons
		LabelPages.text = (CurrentPage+1)+"/"+NumPages;
		ButtonLeft.gameObject.SetActive(CurrentPage==0 ? false:true);
		ButtonRight.gameObject.SetActive(CurrentPage==NumPages-1 ? false:true);
	}

	void HidePages()		// callback function
	{
		// disable all parents except visible one (to make disabled buttons invisible)
		for (int i = SkipCanvases; i < Pages.Length; i++) 
		{
			if (i != CurrentPage + SkipCanvases) {
				Pages[i].gameObject.SetActive(false);
			}
		}
	}

	protected override void Open()
	{
		cg.alpha = 0;
		SetActive (true);		

		// set scale animation
		iTween.ScaleTo (window.gameObject, 
			iTween.Hash (
				"x", 1f, "y", 1f, "time", 0.4f,
				"easetype", iTween.EaseType.easeOutCubic
			));

		// set opacity animation for the window
		iTween.ValueTo (gameObject, iTween.Hash (
			"from", 0, "to", 1,
			"time", 0.5f,
			"easetype", iTween.EaseType.easeInOutSine,
			"onupdate", "SetAlpha"
		));
	}

	public override void Close()
	{
		CloseParam ("Destroy", 2, Reg.BlendDuration);
	}
}
