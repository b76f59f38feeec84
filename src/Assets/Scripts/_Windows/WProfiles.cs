/*
 * Manages up to five player profiles, each stored as a numbered save file and shown as a button.
 * SetProfilesButtons rescans the slot files, shows and stacks one button per existing file, and
 * makes the profile with the highest ID current in Reg.PlayerNum. Creating a profile opens the
 * edit window, which calls ProfileAdd by message. Deleting goes through a confirm window that
 * calls ProfileErase, which shifts later files down one slot. Selecting a profile gives it a new,
 * higher ID so it stays current on the next scan.
 */
using UnityEngine.SceneManagement;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.IO;
using System;

public class WProfiles : WBase 
{
	Text[] texts;
	/// <summary>
	/// Written in Init into the first three Text components found, in this order.
	/// </summary>
	protected string[] button_labels = new string[]{
		"PROFILE_PROFILE", "PROFILE_CREATE", "PROFILE_DELETE" };
	List<Button> PButtons;		// profile buttons
	int PCurrent;				// current profile ID
	int PCount;					// current profiles count
	/// <summary>
	/// Highest profile ID seen so far; it is never reset, so each new or selected profile gets a
	/// larger ID than all earlier ones.
	/// </summary>
	int PID;					// used to create profile ID
	int PMax = 5;				// max profiles in game
	public SaveData saveData;
	public string saveFileName;

	protected override void Start () 
	{
		saveFileName = Reg.saveFileName;

		SaveGameFree.Saver.InitializeDefault();

		// event handler to be called when data is saved
		SaveGameFree.Saver.OnSaved += Saver_OnSaved; 

		// event handler to be called when data is loaded
		SaveGameFree.Saver.OnLoaded += Saver_OnLoaded;

		PButtons = new List<Button> ();

		foreach(Button Comp in this.GetComponentsInChildren<Button>())
		{
			if(Comp.name.Contains("Profile")) // if it's a profile button
				PButtons.Add(Comp);
		}

		Reg.CheckExistentSaves ();
		SetProfilesButtons ();


		base.Start ();
	}

	public void SetProfilesButtons()
	{
		PCount = 0;
		for (int i = 0; i < PButtons.Count; i++)	// 0-4 slots
		{
			if(File.Exists(Path.Combine(SaveGameFree.Saver.MySavingPath, saveFileName + i + ".sav")))
			{
				PCount++;
				SaveData saveData = SaveGameFree.Saver.Load<SaveData>(saveFileName + i);

				// Using >= lets a later slot win a tie, e.g. IDs 3 and 3 in slots 0 and 2 make
				// slot 2 current.
				if(saveData.ID>=PID)
				{
					PID = saveData.ID;
					PCurrent = i;
				}
				PButtons[i].GetComponent<Image> ().sprite = PButtons [i].spriteState.disabledSprite;
				PButtons[i].gameObject.SetActive (true);
				PButtons[i].GetComponentInChildren<Text>().text = saveData.PlayerName;
				// Visible buttons stack without gaps below button 0, e.g. a height of 40 puts the
				// third visible button (40+5)*2*0.01 = 0.9 units lower.
				PButtons[i].transform.position = new Vector2 (PButtons[i].transform.position.x, PButtons[0].transform.position.y - (PCount-1)*(PButtons[0].GetComponent<RectTransform>().rect.height+5)*0.01f); // place buttons along the Y axis
			}
			else
				PButtons[i].gameObject.SetActive (false);
		}
		// When no file exists, the loop leaves PCurrent unchanged, so the button at its previous
		// index is highlighted.
		PButtons [PCurrent].GetComponent<Image> ().sprite = PButtons [PCurrent].spriteState.highlightedSprite;

		Reg.PlayerNum = PCurrent;

		// button accessibility
		GetComponentsInChildren<Button> (true)[0].interactable = PCount < PMax;
		// Indices count every Button in the hierarchy, inactive ones included, so they depend on
		// its child order.
		GetComponentsInChildren<Button> (true)[1].interactable = PCount > 0;
		GetComponentsInChildren<Button> (true)[7].interactable = PCount > 0;
	}

	public void ProfileCreate()
	{
		Reg.PlaySound ("snd_click");
		// open editor config window to set name
		if(PCount>4)
		{
			print ("Maximum saves used!");
			return;
		}
		GameObject w = Instantiate (UnityEngine.Resources.Load("WindowEdit")) as GameObject;
		WEdit we = w.GetComponentInChildren<WEdit> ();
		we.Target = this.gameObject;
		we.TargetMethod = "ProfileAdd";
	}

	public void ProfileAdd(string _name)
	{		
		// PID is incremented before use; the file goes into slot PCount, the first slot after the
		// contiguous existing ones.
		SaveData saveData = new SaveData (PID += 1 /*id*/, _name);
		SaveGameFree.Saver.Save (saveData, saveFileName + PCount);
		PCurrent = PCount++;
		SetProfilesButtons ();
	}

	public void ProfileDelete()
	{
		Reg.PlaySound ("snd_click");
		WConfirm w = Instantiate (UnityEngine.Resources.Load<WConfirm> ("WindowConfirm"));
		w.Text = Loc.GetString ("DELETE_CONFIRM");
		w.TargetScene = this.gameObject;
		w.OnOK = "ProfileErase";
	}

	public void ProfileErase()
	{
		int i = 0;
		// Example: files in slots 0-3 and PCurrent 1 copies 2→1 and 3→2, so i is 2 and slot 3 is
		// deleted.
		for(int n = PCurrent+1; n<PButtons.Count; n++)
		{
			string sourceProfile = Path.Combine(SaveGameFree.Saver.MySavingPath, saveFileName + n + ".sav");
			string targetProfile = Path.Combine(SaveGameFree.Saver.MySavingPath, saveFileName + (n - 1) + ".sav");		// move profile to top

			if(File.Exists(sourceProfile))
			{
				File.Copy(sourceProfile, targetProfile, true);
				i++;
			}
		}

		string fileToDelete = Path.Combine(SaveGameFree.Saver.MySavingPath, saveFileName + (PCurrent+i) + ".sav");		// delete last profile file
		File.Delete (fileToDelete);

		PCurrent = 0;

		// i of 0 means the last slot was removed and nothing moved, so only a refresh is needed.
		if (i == 0)
			SetProfilesButtons ();
		else
			ProfileSelect (PCurrent);
	}

	public void ProfileSelect(int _profile)
	{		
		Reg.PlaySound ("snd_click");
		PCurrent = _profile;

		SaveData saveData = SaveGameFree.Saver.Load<SaveData> (saveFileName + PCurrent);
		// The new, highest ID makes this slot current when SetProfilesButtons rescans.
		saveData.ID = PID += 1;
		SaveGameFree.Saver.Save (saveData, saveFileName + PCurrent);	// set ID
		saveData.Load ();
		SetProfilesButtons ();
	}

	void Saver_OnLoaded (object obj)
	{
	}

	void Saver_OnSaved (object obj)
	{
	}

	void OnDestroy ()
	{
		SaveGameFree.Saver.OnSaved -= Saver_OnSaved;
		SaveGameFree.Saver.OnLoaded -= Saver_OnLoaded;
	}

	protected override void Init()
	{
		// This local array hides the texts field, which stays unset.
		Text[] texts = gameObject.GetComponentsInChildren<Text> ();
		for (int i = 0; i < button_labels.Length; i++) 
		{
			texts [i].text = Loc.GetString (button_labels [i]);
		}

		base.Init ();
	}

	public override void Continue()
	{
		// check whether profile exist -> load

		if (File.Exists (Path.Combine (SaveGameFree.Saver.MySavingPath, saveFileName + Reg.PlayerNum + ".sav"))) {
			Reg.LoadGame ();
			transform.parent.GetComponentInChildren<ScreenMain> ().UpdatePlayer ();
		}

		base.Continue ();
	}
}
