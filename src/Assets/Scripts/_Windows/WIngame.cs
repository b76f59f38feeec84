/*
 * In-level menu. It localizes its labels, appends the level number to the first Text, and offers
 * restart, quit-to-map, settings and help. Restart and Map only open a confirmation window, whose
 * OK calls CloseAndRestart or CloseAndGoToMap by name on this object. Those methods close with an
 * animation that ends by running RunRestart or RunMap.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

public class WIngame : WBase 
{
	protected override void Start () 
	{
		// The third label depends on Reg.IsFree, choosing between a level-choice entry and a map
		// entry.
		labels = new string[]{
			"LEVEL", "RESTART_INGAME", Reg.IsFree?"CHOOSE_LEVEL_INGAME":"MAP_INGAME", "SETTINGS_INGAME", "HELP_INGAME"
		};
		base.Start ();

		Text t = gameObject.GetComponentsInChildren<Text> () [0];
		t.text = t.text + " " + Reg.LevelToLoad;
	}

	public void Show()
	{
		if (window != null) 
		{
			Open ();
		}
	}

	public void CloseAndRestart()
	{
		CloseParam ("RunRestart");
	}

	public void CloseAndGoToMap()
	{
		CloseParam ("RunMap");
	}

	public void RunRestart()
	{
		// Tweens are stopped first so none keeps driving this object or its window once it is
		// destroyed.
		iTween.Stop (gameObject);
		iTween.Stop (window.gameObject);
		ScreenMosaics sm = transform.parent.gameObject.GetComponent<ScreenMosaics> ();
		if (sm != null) {
			sm.Restart ();
		}
		Destroy ();
	}

	public void RunMap()
	{
		iTween.Stop (gameObject);
		iTween.Stop (window.gameObject);
		ScreenMosaics sm = transform.parent.gameObject.GetComponent<ScreenMosaics> ();
		if (sm != null) {
			sm.Close ();
		}
		Destroy ();
	}

	public void Restart()
	{
		Reg.PlaySound ("snd_click");
		GameObject wc = Instantiate (UnityEngine.Resources.Load ("WindowConfirm")) as GameObject;
		WConfirm wcc = wc.GetComponentInChildren<WConfirm> ();
		wcc.Text = Loc.GetString ("CONFIRM_RESTART");
		wcc.TargetScene = this.gameObject;
		wcc.OnOK = "CloseAndRestart";
	}

	public void Map()
	{
		Reg.PlaySound ("snd_click");
		GameObject wc = Instantiate (UnityEngine.Resources.Load ("WindowConfirm")) as GameObject;
		WConfirm wcc = wc.GetComponentInChildren<WConfirm> ();
		wcc.Text = Loc.GetString ("CONFIRM_QUIT");
		wcc.TargetScene = this.gameObject;
		wcc.OnOK = "CloseAndGoToMap";
	}

	public void Settings()
	{
		Reg.PlaySound ("snd_click");
		Instantiate(UnityEngine.Resources.Load<WSettings>("WindowSettings"), transform.parent);
	}

	public void Help()
	{
		Reg.PlaySound ("snd_click");
		// Run() takes the default of -1, which WHelp treats as a start-of-game run: it shows page
		// 0 and disables its Button component.
		Instantiate(UnityEngine.Resources.Load<WHelp>("WindowHelp"), transform.parent).Run();
	}
}
