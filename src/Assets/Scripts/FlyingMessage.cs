/*
 * A popup that places its text, and optionally an icon, at a point. It springs in with an elastic
 * scale, rises 2.5 units while fading out, and destroys itself when the rise ends. Launch and
 * LaunchBig differ only in scale and timing.
 */
using UnityEngine;

public class FlyingMessage : MonoBehaviour
{
    public enum Size { Nrm, Big };

    private SpriteRenderer icon;
    private TextMesh text;

    /// <summary>
    /// Finds the child sprite and text each launch. A visible icon is shifted 0.6 units left of its
    /// current position.
    /// </summary>
    private void Init(float _x, float _y, string _message, bool _icon_visible)
    {
        icon = GetComponentInChildren<SpriteRenderer>();
        text = GetComponentInChildren<TextMesh>();
        text.text = _message;
        icon.enabled = _icon_visible;
        if (icon.enabled)
        {
            icon.transform.position = new Vector2(icon.transform.position.x - 0.6f, icon.transform.position.y);
        }
        transform.position = new Vector2(_x, _y);
    }

    public void Launch(float _x, float _y, string _message, bool _icon_visible = false)
    {
        Init(_x, _y, _message, _icon_visible);
        // Stops earlier tweens so a relaunch does not mix two animation sets.
        iTween.Stop(gameObject);
        // The popup starts at 0.025 scale and springs back to its own scale over 1.5 s.
        iTween.ScaleFrom(gameObject, iTween.Hash("x", 0.025f, "y", 0.025f, "time", 1.5f, "easetype", iTween.EaseType.easeOutElastic));
        iTween.ColorFrom(gameObject, iTween.Hash("a", 0.0f, "time", 0.25f, "easetype", iTween.EaseType.easeInOutSine));
        // The fade-out runs from 1.5 s to 2.0 s, matching the 2.0 s rise without an icon.
        iTween.ColorTo(gameObject, iTween.Hash("a", 0.0f, "time", 0.5f, "delay", 1.5f, "easetype", iTween.EaseType.easeInOutSine));
        // The rise's completion calls Finish. With an icon it lasts 2.5 s, so the popup stays
        // invisible for its last 0.5 s.
        iTween.MoveTo(gameObject, iTween.Hash("y", _y + 2.5f, "time", 2.0f + (_icon_visible ? 0.5f : 0.0f), "easetype", iTween.EaseType.linear, "oncomplete", "Finish"));
    }

    public void LaunchBig(float _x, float _y, string _message, bool _icon_visible = false)
    {
        Init(_x, _y, _message, _icon_visible);
        iTween.Stop(gameObject);
        iTween.ScaleFrom(gameObject, iTween.Hash("x", 0.2f, "y", 0.2f, "time", 2.5f, "easetype", iTween.EaseType.easeOutElastic));
        iTween.ColorFrom(gameObject, iTween.Hash("a", 0.0f, "time", 0.25f, "easetype", iTween.EaseType.easeInOutSine));
        iTween.ColorTo(gameObject, iTween.Hash("a", 0.0f, "time", 0.5f, "delay", 2.5f, "easetype", iTween.EaseType.easeInOutSine));
        // The rise waits 1.5 s and ends at 3.5 s, while the fade ends at 3.0 s.
        iTween.MoveTo(gameObject, iTween.Hash("y", _y + 2.5f, "time", 2.0f, "delay", 1.5f, "easetype", iTween.EaseType.linear, "oncomplete", "Finish"));
    }

    private void Finish()
    {
        iTween.Stop(gameObject);
        Destroy(gameObject);
    }
}
