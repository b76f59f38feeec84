/*
 * Book window using the same scale and fade animation as WBase without deriving from it. Map opens
 * a confirmation popup whose OK sends CloseAndGoToMap back here; that fades out and then GoToMap
 * stops the tweens, hides this object, closes a ScreenMosaics parent if there is one, and destroys
 * it. Close fades out and destroys without touching the parent.
 */
using UnityEngine;
using UnityEngine.UI;

public class WBook : MonoBehaviour {

	private Text[] texts;
	private Button[] buttons;
	private CanvasGroup cg;
	private Component window;
	
	void Start () {
		
		Init ();
		Open ();
	}
	
	
	/// Main
	public void Open() {

		iTween.ScaleTo(window.gameObject, iTween.Hash( "x",1f, "y",1f, "time",1.2f, "easetype",iTween.EaseType.easeOutElastic ));
		iTween.ValueTo(gameObject, iTween.Hash("from",0, "to",1, "time",0.5f, "easetype",iTween.EaseType.easeInOutSine, "onupdate","SetAlpha"));
	}
	
	public void CloseAndGoToMap() {
		// GoToMap runs only after the fade-out finishes, as the iTween oncomplete callback.
		CloseParam("GoToMap");
	}

	public void GoToMap() {
		
		iTween.Stop(gameObject);
		iTween.Stop(window.gameObject);
		
		// The book is hidden before the parent's Close is called.
		DeActivate();
		
		// close mosaics
		ScreenMosaics _parent = transform.parent.gameObject.GetComponent<ScreenMosaics>();
		// A parent without ScreenMosaics gives null, and only the book is destroyed.
		if (_parent != null) {
			_parent.Close ();
		}
		
		Destroy ();
	}
	
	public void Restart() {
		return;
	}
	
	public void Map() {

		// The WindowConfirm prefab is instantiated and its WConfirm found among children;
		// TargetScene and OnOK route an OK choice back here by message.
		WConfirm confirm = (Instantiate(Resources.Load("WindowConfirm")) as GameObject).GetComponentInChildren<WConfirm>();
		confirm.Text = Loc.GetString ("CONFIRM_QUIT");
		confirm.TargetScene = gameObject;
		confirm.OnOK = "CloseAndGoToMap";
	}
	
	public void Settings() {
		return;
	}

	public void Help() {
		return;
	}
	
	public void Close() {
		
		CloseParam ("Destroy");
	}
	
	
	/// Close function
	
	public void CloseParam(string _onClose, float _time_scale = 0.25f, float _time_blend = 0.2f) {
		
		iTween.ScaleTo(window.gameObject, iTween.Hash( "x",0.75f, "y",0.75f, "time",_time_scale, "easetype",iTween.EaseType.easeInOutSine ));
		iTween.ValueTo(gameObject, iTween.Hash("from",1, "to",0, "time",_time_blend, "easetype",iTween.EaseType.easeInOutSine, "onupdate","SetAlpha", "oncomplete",_onClose));
	}
	
	
	/// INTERNAL
	
	private void Init() {
		
		// blend
		cg = GetComponent<CanvasGroup>();
		
		// activate bottom window for blend/scale
		window = cg.GetComponentsInChildren<Canvas>()[1];
		// Starts at 0.75 so Open's scale tween grows it to 1.
		window.transform.localScale = new Vector3(0.75f,0.75f,1);
	}
	
	/// <summary>
	/// Reached by name from the "Destroy" oncomplete message; removes the whole gameObject.
	/// </summary>
	void Destroy() {
		Object.Destroy(gameObject);
	}
	
	private void DeActivate() {
		SetActive (false);
	}
	
	private void SetActive(bool _active) {
		gameObject.SetActive(_active);
	}
	
	private void SetAlpha(float _alpha) {
		cg.alpha = _alpha;
	}
}
