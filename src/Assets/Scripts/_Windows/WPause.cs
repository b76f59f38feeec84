/*
 * Pauses the game while this window exists: Start saves and zeroes Time.timeScale and pauses any
 * music, and Close restores both and destroys the window.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

public class WPause : MonoBehaviour 
{
	float ts;			// storage for current timeScale

	void Start () 
	{
		Text = Loc.GetString ("GAME_PAUSED");
		if (Reg.AudioMusic != null) 
		{
			Reg.AudioMusic.Pause ();
		}

		// Saved before zeroing so Close can restore the exact previous scale.
		ts = Time.timeScale;
		Time.timeScale = 0;
	}

	public string Text
	{
		get {
			return gameObject.GetComponentInChildren<Text> ().text;
		}
		set {
			gameObject.GetComponentInChildren<Text> ().text = value;
		}
	}

	public void Close()
	{
		Time.timeScale = ts;

		if (Reg.AudioMusic != null) 
		{
			Reg.AudioMusic.UnPause ();
		}
		Destroy (gameObject);
	}
}
