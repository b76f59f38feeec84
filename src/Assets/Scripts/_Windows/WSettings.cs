/*
 * Settings window. It copies Reg's sound, music, cursor, fullscreen, expert and tileset values
 * into its controls, writes each control change back to Reg, and saves the game on Continue. The
 * expert toggle is not applied directly. OpenExpert remembers the request in IsExpert, reverts the
 * toggle to the current mode and opens a confirmation. Only the confirmation's OK, calling
 * SetExpert by name, stores the new mode.
 */
using UnityEngine.SceneManagement;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class WSettings : WBase 
{
	[SerializeField]
	Slider SliderSound;
	[SerializeField]
	Slider SliderMusic;
	[SerializeField]
	Toggle ToggleCursor;
	[SerializeField]
	Toggle ToggleFullscreen;
	[SerializeField]
	Toggle ToggleExpert;
	bool IsExpert;

	protected override void Start () 
	{


		SliderSound.value = Reg.VSound;
		SliderMusic.value = Reg.VMusic;
		ToggleCursor.isOn = Reg.SystemCursor;
		ToggleFullscreen.isOn = Screen.fullScreen;
		ToggleExpert.isOn = Reg.ExpertMode;
		ToggleExpert.onValueChanged.AddListener (OpenExpert);
		ToggleGroup tg = GetComponentInChildren<ToggleGroup> ();
		// Tileset numbers start at 1, so tileset 1 selects the first toggle in the group.
		tg.GetComponentsInChildren<Toggle>()[Reg.Tileset-1].isOn = true;

		labels = new string[]{ 
			"SETTINGS", "SOUND_VOLUME", "MUSIC_VOLUME", "TILE_SETS", "SYSTEM_CURSORS", "FULLSCREEN", "EXPERT_MODE", "CREDITS" 
		};

		base.Start ();
	}

	public void SetSoundVolume(float _volume)
	{
		Reg.VSound = _volume;
	}

	public void SetMusicVolume(float _volume)
	{
		Reg.VMusic = _volume;
	}

	public void SetTile (bool _value)
	{
		Reg.PlaySound ("snd_click");
		ToggleGroup tg = GetComponentInChildren<ToggleGroup> ();
		// Each tileset toggle's object name is its number, and the active toggle's name is parsed;
		// for example, a toggle named 2 sets Reg.Tileset to 2.
		Reg.Tileset = int.Parse(tg.ActiveToggles().FirstOrDefault().name);

		ScreenMosaics sm = transform.parent.GetComponentInChildren<ScreenMosaics> ();
		if (sm != null) 
		{
			sm.SetTiles ();															// set tiles in pause window
		}
	}

	public void SetFullscreen(bool _fs)
	{
		StartCoroutine(DelayFullScreen());
		Reg.SetFullscreen (_fs, false);
	}

	IEnumerator DelayFullScreen()
	{
		Reg.ChangingFullscreen = true;		// disable player movement handler capturing input while changing fs (double LBM)
		yield return new WaitForSeconds (0.25f);
		Reg.ChangingFullscreen = false;
	}

	public void SetCursor(bool _hardware)
	{
		Reg.SetCursor (_hardware, 0);
	}

	public void SetExpert()
	{
		// Listeners are removed while isOn is set, so the change does not call OpenExpert again
		// and reopen the confirmation.
		ToggleExpert.onValueChanged.RemoveAllListeners ();
		ToggleExpert.isOn = Reg.ExpertMode = IsExpert;
		ToggleExpert.onValueChanged.AddListener (OpenExpert);
	}

	public void OpenExpert(bool _expert)
	{
		print ("exp");
		Reg.PlaySound ("snd_click");
		IsExpert = _expert;
		ToggleExpert.onValueChanged.RemoveAllListeners ();
		ToggleExpert.isOn = Reg.ExpertMode;
		ToggleExpert.onValueChanged.AddListener (OpenExpert);
		GameObject wc = Instantiate (UnityEngine.Resources.Load ("WindowConfirm")) as GameObject;
		WConfirm wcc = wc.GetComponentInChildren<WConfirm> ();
		wcc.Text = _expert ? Loc.GetString("DIFF_DESC_EXPERT") : Loc.GetString("DIFF_DESC_NORMAL");
		wcc.TargetScene = this.gameObject;
		wcc.OnOK = "SetExpert";		
	}

	public void OpenCredits()
	{
		Reg.PlaySound ("snd_click");
		Instantiate (UnityEngine.Resources.Load ("WindowCredits"), transform.parent);
	}

	public override void Continue()
	{
		Reg.SaveGame ();
		base.Continue ();
	}

	void Update()
	{		
		// Each frame, the toggle is set back to Reg.Fullscreen whenever the two differ.
		if (ToggleFullscreen.isOn != Reg.Fullscreen) {
			ToggleFullscreen.isOn = Reg.Fullscreen;
		}
	}
}
