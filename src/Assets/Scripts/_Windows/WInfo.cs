/*
 * A standalone popup that shows a piece of text. On Start, Init finds its CanvasGroup and window
 * canvas, and then Open grows the window from 0.75 to full scale while fading the group in. Close
 * reverses both animations and then destroys the object. The iTween calls name SetAlpha and
 * Destroy as strings, so they find those methods by name at run time, and the methods must keep
 * those names.
 */
using UnityEngine.SceneManagement;
using System.Linq;
using System.ComponentModel;
using UnityEngine;
using UnityEngine.UI;

public class WInfo : MonoBehaviour 
{
	Button[] buttons;	
	CanvasGroup cg;		// group for fade
	UnityEngine.Component window;	// img for click/rotate animation

	void Start () 
	{
		Init ();
		Open ();
	}

	/// <summary>
	/// Reads and writes the first Text found under this object.
	/// </summary>
	public string Text
	{
		get {
			return gameObject.GetComponentInChildren<Text> ().text;
		}
		set {
			gameObject.GetComponentInChildren<Text> ().text = value;
		}
	}

	public void Open()
	{
		cg.alpha = 0;

		// set scale animation
		iTween.ScaleTo (window.gameObject, 
			iTween.Hash (
				"x", 1f, "y", 1f, "time", 1.2f,
				"easetype", iTween.EaseType.easeOutElastic
			));

		// set opacity animation for the window
		iTween.ValueTo (gameObject, iTween.Hash (
			"from", 0, "to", 1,
			"time", 0.5f,
			"easetype", iTween.EaseType.easeInOutSine,
			"onupdate", "SetAlpha"
		));
	}

	public void Close()
	{
		Reg.PlaySound ("snd_click");
		CloseParam ("Destroy");
	}

	/// <summary>
	/// Shrinks the window back to 0.75 and fades the group to zero, then iTween invokes the method
	/// named by _onClose when the fade ends.
	/// </summary>
	void CloseParam(string _onClose, float _time_scale = 0.25f, float _time_blend = 0.2f)
	{
		iTween.ScaleTo (window.gameObject, 
			iTween.Hash (
				"x", 0.75f, "y", 0.75f, "time", _time_scale,
				"easetype", iTween.EaseType.easeInOutSine
			));
		iTween.ValueTo (gameObject, iTween.Hash (
			"from", 1, "to", 0, "time", _time_blend,
			"easetype", iTween.EaseType.easeInOutSine,
			"onupdate", "SetAlpha",
			"oncomplete", _onClose
		));		
	}

	void Init()
	{
		cg = GetComponent<CanvasGroup> ();
		cg.alpha = 0;
		window = cg.GetComponentsInChildren<Canvas> ()[1];
		window.transform.localScale = new Vector3 (0.75f, 0.75f, 1);
	}

	void Destroy()
	{
		Destroy (gameObject);
	}

	void SetActive(bool _active)
	{
		gameObject.SetActive (_active);
	}

	void SetAlpha(float _alpha)
	{
		cg.alpha = _alpha;
	}
}
