/*
 * Yes/no confirmation popup: Start runs Init, which hides it and shrinks the second child Canvas,
 * then Open scales that canvas up and fades it in. The creator sets Text, TargetScene and OnOK
 * right after instantiation, before Start runs. OK and Cancel play a click and fade out; on
 * completion DestroyOK also sends OnOK to TargetScene, while Destroy only removes the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class WConfirm : MonoBehaviour {
	
	public GameObject TargetScene;
	public string OnOK;

	private CanvasGroup cg;
	private Component window;
	
	void Start () {
		
		Init ();
		Open ();
	}
	
	
	/// Main
	public void Open() {
		
		cg.alpha = 0;
		
		iTween.ScaleTo(window.gameObject, iTween.Hash( "x",1f, "y",1f, "time",1.2f, "easetype",iTween.EaseType.easeOutElastic ));
		iTween.ValueTo(gameObject, iTween.Hash("from",0, "to",1, "time",0.5f, "easetype",iTween.EaseType.easeInOutSine, "onupdate","SetAlpha"));
	}
	
	/// OK
	public void OK() {

		Reg.PlaySound("snd_click");
		CloseParam("DestroyOK");
	}

	/// Cancel
	public void Cancel() {

		Reg.PlaySound("snd_click");
		CloseParam("Destroy");
	}

	public string Text {
		get { return gameObject.GetComponentInChildren<Text>().text; }
		set {
			// The first child Text is used; its font shrinks one point at a time until the
			// preferred height fits the rect, e.g. from 20 down to 17 if 17 is the first size that
			// fits.
			Text mytext = gameObject.GetComponentInChildren<Text>();
			mytext.text = value;
			while (mytext.preferredHeight > mytext.rectTransform.rect.height) mytext.fontSize --;
		}
	}


	/// OTHER FUNCTIONS

	/// Close function
	private void CloseParam(string _onClose, float _time_scale = 0.25f, float _time_blend = 0.2f) {
		
		iTween.ScaleTo(window.gameObject, iTween.Hash( "x",0.75f, "y",0.75f, "time",_time_scale, "easetype",iTween.EaseType.easeInOutSine ));
		// The oncomplete name is sent to this gameObject, reaching DestroyOK or Destroy.
		iTween.ValueTo(gameObject, iTween.Hash("from",1, "to",0, "time",_time_blend, "easetype",iTween.EaseType.easeInOutSine, "onupdate","SetAlpha", "oncomplete",_onClose));
	}
	
	void Init() {
		
		// blend
		cg = GetComponent<CanvasGroup>();
		cg.alpha = 0;
		
		// activate bottom window for blend/scale
		window = cg.GetComponentsInChildren<Canvas>()[1];
		window.transform.localScale = new Vector3(0.75f,0.75f,1);
	}
	
	void Destroy() {
		Object.Destroy(gameObject);
	}

	void DestroyOK() {

		// If either is unset, OK ends like Cancel.
		if (TargetScene != null && OnOK != null) {
			// SendMessage calls the method named OnOK on TargetScene's components, such as WBook's
			// CloseAndGoToMap.
			TargetScene.SendMessage(OnOK);
		}

		Object.Destroy(gameObject);
	}
	
	private void SetActive(bool _active) {
		gameObject.SetActive(_active);
	}
	
	private void SetAlpha(float _alpha) {
		cg.alpha = _alpha;
	}
}
