using UnityEngine.SceneManagement;
using System.Linq;
using System.ComponentModel;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.IO;

public class WEdit : WBase 
{
	[SerializeField]
	InputField Editor;
	[SerializeField]
	Text Comment;

	public GameObject Target;
	public string TargetMethod;


	List<string> Names = new List<string>();		// array of existent names
	
	protected override void Start () 
	{
		// cursor to start
		Editor.Select ();
		Editor.ActivateInputField ();
		EnableComment (false);

		labels = new string[] {
			"PROFILE_NAME", "PROFILE_EXISTS", "PLAYER"
		};
		Reg.PlayerName = null;

		base.Start ();

		for (int i = 0; i < 5; i++) 
		{
			if(File.Exists(Path.Combine(SaveGameFree.Saver.MySavingPath, Reg.saveFileName + i + ".sav")))
			{
				SaveData  saveData = SaveGameFree.Saver.Load<SaveData> (Reg.saveFileName + i);
				Names.Add(saveData.PlayerName);
			}
		}
		Editor.text = Loc.GetString("PLAYER");
		CheckName ();
	}

	void EnableComment(bool _enable)
	{
		Comment.enabled=_enable;
	}

	void CheckName()
	{
		// disable create button if
		//  name already exists OR empty name
		buttons[0].interactable = (Names.IndexOf(Editor.text) == -1 && Editor.text.Length>0);
		EnableComment (! buttons [0].interactable);
	}

	public void CreateProfile()
	{
		SaveData saveData = new SaveData(Names.Count, Editor.text);	// profile can never be overwritten (conditions prevent that)
		SaveGameFree.Saver.Save (saveData, Reg.saveFileName + Names.Count);
	}

	public void OnEditorUpdate()
	{
		string badInputs = "!@#$%^&*()_-+=\\/?<>{}[]| `~;:.,'\"";
		string text = Editor.text;
		string ch;

		// prevent bad chars input
		for (int i=0; i<text.Length; i++) 
		{
			ch = text.Substring (i, 1);
			if(badInputs.IndexOf(ch) != -1)
				text = text.Substring(0, i);
		}
		Editor.text = text;
		CheckName ();
	}

	public void SetPlayerName()
	{
		if (Target == null) 
		{
			CreateProfile();
			transform.parent.GetComponentInChildren<ScreenMain>().UpdatePlayer();
		}			
		else
			Target.SendMessage(TargetMethod, Editor.text);		// send message to target gameobject to be informed of new player ID

		Continue();
	}

	public void DisableCancel()
	{
		// for first time save only
		GetComponent<CanvasGroup> ().GetComponentsInChildren<Button> () [1].interactable = false;
	}
}
