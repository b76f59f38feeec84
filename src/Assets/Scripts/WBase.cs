/*
 * Base popup window: Start runs Init, which fills child Text labels from the labels keys, hides
 * the CanvasGroup and shrinks one child Canvas to 0.75, then Open scales that canvas back to full
 * size while fading alpha in through SetAlpha. Closing plays a click, disables the buttons,
 * shrinks and fades out, and when the fade ends iTween invokes the named method, Destroy by
 * default. Init must run before Open or CloseParam, since both use cg and window.
 */
using UnityEngine;
using UnityEngine.UI;

public class WBase : MonoBehaviour {

	protected Button[] buttons;
	protected CanvasGroup cg;
	protected Component window;
	
	protected string[] labels;
	
	protected int first_window = 1;

	protected virtual void Start () {
		
		Init ();
		Open ();
	}
	
	protected virtual void Init() {

		// localize
		Text[] localizer = gameObject.GetComponentsInChildren<Text>();
		
		if (labels != null && localizer != null) {
			// Keys pair with Text children in hierarchy order; surplus on either side is ignored,
			// e.g. 3 labels and 5 Texts set only the first 3.
			for (int i = 0; i < labels.Length && i < localizer.Length; i++) {
				localizer [i].text = Loc.GetString (labels [i]);
			}
		}
		
		// blend
		cg = GetComponent<CanvasGroup>();
		cg.alpha = 0;
		
		// activate bottom window for blend/scale
		window = cg.GetComponentsInChildren<Canvas>()[first_window];
		window.transform.localScale = new Vector2(0.75f,0.75f);
		
		// buttons
		buttons = cg.GetComponentsInChildren<Button>();
	}
	
	protected virtual void Open() {
		
		cg.alpha = 0;
		
		SetActive(true);
		
		// Scale takes 1.2s but the fade ends at 0.5s, so the elastic bounce continues after the
		// window is fully visible.
		iTween.ScaleTo(window.gameObject, iTween.Hash( "x",1f, "y",1f, "time",1.2f, "easetype",iTween.EaseType.easeOutElastic ));
		iTween.ValueTo(gameObject, iTween.Hash("from",0, "to",1, "time",0.5f, "easetype",iTween.EaseType.easeInOutSine, "onupdate","SetAlpha"));
	}


	public virtual void Continue() {

		CloseParam ("Destroy", 0.25f, 0.2f);
	}


	public virtual void Close() {
		
		CloseParam ("Destroy", 0.25f, 0.2f);
	}

	/// Close function
	public void CloseParam(string _onClose, float _time_scale = 0.25f, float _time_blend = 0.2f) {

		Reg.PlaySound("snd_click");

		// Disabled buttons stop a second click from starting another close while the animation
		// runs.
		foreach (Button bt in buttons) bt.enabled = false;
		
		iTween.ScaleTo(window.gameObject, iTween.Hash( "x",0.75f, "y",0.75f, "time",_time_scale, "easetype",iTween.EaseType.easeInOutSine ));
		// iTween sends oncomplete by name to this gameObject, so _onClose must name a method on
		// it.
		iTween.ValueTo(gameObject, iTween.Hash("from",1, "to",0, "time",_time_blend, "easetype",iTween.EaseType.easeInOutSine, "onupdate","SetAlpha", "oncomplete",_onClose));
	}

	/// Other functions
	protected virtual void Destroy() {

		// With default timings the 0.25s scale tween outlasts the 0.2s fade, so it is still
		// running here.
		iTween.Stop(window.gameObject);
		iTween.Stop(gameObject);

		Object.Destroy(gameObject);
	}
	
	protected void SetActive(bool _active) {
		gameObject.SetActive(_active);
	}
	
	protected void SetAlpha(float _alpha) {
		cg.alpha = _alpha;
	}
}
