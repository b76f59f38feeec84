/*
 * Window shown when a level ends, driven by the star count passed to Init. Zero stars plays the
 * retry sound and shows a try-again layout. Otherwise the picture shows, the group fades in, and a
 * 4-second tween ends in ShowWindow. ShowWindow fades the result panel in, and then OpenStar
 * reveals one star per call. Close shrinks the panel, hides the picture and finishes in GoToMap,
 * which closes the parent ScreenMosaics and destroys the window.
 */
using UnityEngine.SceneManagement;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// Window shown after a level ends
public class WSummary : WBase 
{
	[SerializeField]
	Image[] Stars;
	CanvasGroup WindowCG;
	[SerializeField]
	WSummaryPicture Picture;
	int StarsCount;									// available stars 0 - 3


	protected override void Start () 
	{

	}

	public void Init(int _stars_count) 
	{
		StarsCount = _stars_count;
		foreach (Image im in Stars)
			im.gameObject.SetActive (false);

		if (StarsCount == 0) 
		{
			Reg.PlaySound ("snd_try");
			Reg.AudioMusic.GetComponent<AudioManager>().VolumeDown(3.5f);

			labels = new string[]{
				"LEVEL", "",
				"TRY_AGAIN", ""
			};

			Image[] Children = GetComponentsInChildren<Image> ();
			// For example, with 10 images found, indexes 2 through 6 are hidden, while 0, 1 and 7
			// to 9 stay visible.
			for(int i=2; i<Children.Length-3; i++)	// without stars and closebutton
				Children[i].gameObject.SetActive(false);

			base.Start ();

			Text t = gameObject.GetComponentsInChildren<Text> () [0];
			t.text = t.text + " " + Reg.LevelToLoad;
		} 
		else 
		{
			Reg.PlaySound ("snd_win");
			Reg.AudioMusic.GetComponent<AudioManager>().VolumeDown(5);

			labels = new string[]{
				"RESULT_"+Reg.LevelToLoad,
				"TASK_0",
				"TASK_1",
				"TASK_2"
			};			

			base.Init ();									// sends text to labels

			window.transform.localScale = new Vector2(1, 1);	// preserve size, which was changed (0) to hide initially
			window.gameObject.SetActive(false);

			// picture load will come before summary
			Picture = GetComponentInChildren<WSummaryPicture>();
			Picture.Show();

			Reg.SetTunedTextWidth(window.GetComponentsInChildren<Text>(true)[0]);

			// set opacity animation for the window and stars after pic animation completed
			iTween.ValueTo (gameObject, iTween.Hash (
				"from", 0, "to", 1,
				"time", 0.5f,
				"easetype", iTween.EaseType.easeInOutSine,
				"onupdate", "SetAlpha"
			));					

			iTween.ScaleTo(gameObject, iTween.Hash(
				"time", 4f, "easetype", iTween.EaseType.easeInOutSine,		// scale property isn't used, but just to get time	
				"oncomplete", "ShowWindow"	
				));	
		}
	}

	void ShowWindow()
	{
		SetActive (true);

		WindowCG = window.GetComponent<CanvasGroup> ();
		WindowCG.alpha = 0;
		window.transform.position = new Vector2 (window.transform.position.x, window.transform.position.y - 1.3f);
		window.gameObject.SetActive (true);

		iTween.ValueTo (gameObject, iTween.Hash (
			"from", 0, "to", 1,
			"time", 1f,
			"easetype", iTween.EaseType.easeInOutSine,
			"onupdate", "SetAlphaWindow",
			"oncomplete", "OpenStar",
			"oncompleteparams", StarsCount
		));	
	}

	void SetAlphaWindow(float _alpha)
	{
		WindowCG.alpha = _alpha;
	}

	void OpenStar(int _star)
	{
		if (_star <= 0)
			return;				// no stars

		// _star counts down from StarsCount. With 3 stars, calls with 3, 2 and 1 show Stars[0],
		// Stars[1] and Stars[2], and the call with 0 returns.
		GameObject star = Stars [StarsCount - _star].gameObject;
		star.SetActive (true);
		star.transform.localScale = new Vector2 (0, 0);
		// Only the first star, where _star equals StarsCount, waits 0.25 s. On completion the same
		// method runs with _star - 1, which chains the stars.
		iTween.ScaleTo (star, iTween.Hash (
			"x", 1f, "y", 1f, "time", 1.1f, "delay", _star == StarsCount ? 0.25f : 0, // first delay
			"easetype", iTween.EaseType.easeOutElastic, 
			"oncomplete", "OpenStar", 
			"oncompleteparams", _star - 1,
			"oncompletetarget", gameObject
		));
		// A particle ring is parented to the star and destroyed after ten times its main duration.
		// Sorting order 200 places it after lower-ordered renderers in its layer.
		ParticleSystem sr = Instantiate(UnityEngine.Resources.Load<ParticleSystem>("ParticlesRing"), star.transform.position, new Quaternion(), star.transform);
		sr.GetComponent<Renderer>().sortingOrder = 200;
		Destroy (sr.gameObject, sr.main.duration*10);
		Reg.PlaySound ("snd_token");
	}

	void CloseSummary(string _onClose, float _time_scale = 0.25f, float _time_blend = 0.2f)
	{
		Reg.PlaySound ("snd_click");
		// The panel moves to y 0 for a zero-star result, or to -0.5 otherwise, while it shrinks
		// and fades. When the fade ends, iTween calls _onClose by name.
		iTween.MoveTo (window.gameObject, iTween.Hash (
			"y", StarsCount == 0 ? 0 : -0.5f, "time", _time_scale,
			"easetype", iTween.EaseType.easeInOutSine
		));
		iTween.ScaleTo (window.gameObject, iTween.Hash (
			"x", 0.75f, "y", 0.75f, "time", _time_scale,
			"easetype", iTween.EaseType.easeInOutSine
		));
		iTween.ValueTo (gameObject, iTween.Hash (
			"from", 1, "to", 0, "time", _time_blend,
			"easetype", iTween.EaseType.easeInOutSine,
			"onupdate", "SetAlpha",
			"oncomplete", _onClose
		));	
		Picture.Hide ();
	}

	public override void Close()
	{
		CloseSummary ("GoToMap");
	}

	public void GoToMap()
	{
		iTween.Stop (gameObject);
		iTween.Stop (window.gameObject);
		SetActive (false);
		ScreenMosaics sm = transform.parent.gameObject.GetComponent<ScreenMosaics> ();
		if (sm != null) {
			sm.Close ();
		}
		Destroy ();
	}
}
