/*
 * Story window that slides its picture to x 3.5 on open and back to its starting position on
 * close. It also shrinks the story text until the text fits.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

public class WStory : WBase 
{
	[SerializeField]
	Image Pic;
	Vector3 PicPos;

	protected override void Start () 
	{
		labels = new string[]{
			"TITLE_STORY"
		};
		base.Start ();

		PicPos = Pic.transform.position;
		iTween.MoveTo (Pic.gameObject, iTween.Hash (
				"x",  3.5f, "time", 0.5f, "easetype", iTween.EaseType.easeInOutSine
			));
	}

	public void SetText(string _story_text)
	{
		Text storyText = gameObject.GetComponentsInChildren<Text>()[1];
		storyText.text = _story_text;

		// decrease story text size to fit in shadow aread
		while (storyText.preferredHeight > storyText.rectTransform.rect.height) 
		{
			// Each decrement makes preferredHeight be measured again at the smaller size.
			storyText.fontSize--;
		}
	}

	public override void Close()
	{
		iTween.MoveTo (Pic.gameObject, iTween.Hash (
			"x",  PicPos.x, "time", 0.5f, "easetype", iTween.EaseType.easeInOutSine
		));
		base.Close ();
	}
}
