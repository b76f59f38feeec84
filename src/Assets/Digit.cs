/*
 * A sprite digit that fades and slides in or out with iTween, takes its color from a shared
 * palette by index, and can be struck through. Striking darkens the digit and pops in an overlay
 * sprite, and unstriking undoes both. Awake must run before the color, alpha or strike calls
 * because it fetches the renderer they use.
 */
using UnityEngine;

public class Digit : MonoBehaviour
{
    public float BaseX;
    public float BaseY;
    public int ColorIndex;
    /// <summary>
    /// Guards SetStrike so the darkening is applied once and undone once, and repeated calls with
    /// the same value do nothing.
    /// </summary>
    private bool Striked;

    private SpriteRenderer digit;
    [SerializeField]
    private SpriteRenderer strike;

    void Awake()
    {
        strike.enabled = false;
        digit = GetComponent<SpriteRenderer>();
    }

    public void Show(float _x, float _y)
    {
        SetActive(true);
        // Cancels running tweens so an unfinished Hide cannot later deactivate a digit that is
        // being shown.
        iTween.Stop(gameObject);
        iTween.ColorTo(gameObject, iTween.Hash("a", 1, "time", 0.3f));
        iTween.MoveTo(gameObject, iTween.Hash("x", _x, "y", _y, "time", Reg.WheelDuration * 0.15f, "easetype", iTween.EaseType.easeInOutSine));
    }

    public void Hide(float _x, float _y)
    {
        iTween.Stop(gameObject);
        iTween.ColorTo(gameObject, iTween.Hash("a", 0, "time", 0.15f));
        // On finish, iTween calls SetActive(false), so the object disappears only after the slide
        // ends.
        iTween.MoveTo(gameObject, iTween.Hash("x", _x, "y", _y, "time", Reg.WheelDuration * 0.15f, "easetype", iTween.EaseType.easeInOutSine, "oncomplete", "SetActive", "oncompleteparams", false));
    }

    public void SetActive(bool _act)
    {
        if (gameObject != null)
            gameObject.SetActive(_act);
    }

    public void SetPos(float _x, float _y)
    {
        BaseX = _x;
        BaseY = _y;
        digit = GetComponent<SpriteRenderer>();
        digit.transform.position = new Vector3(BaseX, BaseY, 1);
    }

    public void SetSprite(Sprite _sprite)
    {
        digit.sprite = _sprite;
    }
    public string GetSpriteName()
    {
        return digit.sprite.name;
    }

    public void SetColor(int _color_index)
    {
        ColorIndex = _color_index;
        digit.color = Reg.ColorsD[ColorIndex];
        strike.color = Reg.ColorsD[ColorIndex];
    }

    public void SetAlpha(float _alpha)
    {
        digit.color = new Color(digit.color.r, digit.color.g, digit.color.b, _alpha);
    }

    public void SetStrike(bool _strike = true)
    {
        if (!Striked && _strike)
        {
            Striked = _strike;
            // For example, a red channel of 1.0 becomes 0.6, and alpha drops to 0.8.
            digit.color = new Color(digit.color.r * 0.6f, digit.color.g * 0.6f, digit.color.b * 0.6f, 0.8f);
            strike.enabled = true;
            iTween.Stop(strike.gameObject);
            // Starts the strike at zero scale and grows it back to its current scale.
            iTween.ScaleFrom(strike.gameObject, iTween.Hash("x", 0f, "y", 0f, "time", 1.2f, "easetype", iTween.EaseType.easeOutElastic));
        }
        else if (Striked && !_strike)
        {
            Striked = _strike;
            strike.enabled = false;
            // Dividing by 0.6 restores the channel, so 0.6 becomes 1.0 again. Alpha goes to 1, not
            // to its value before the strike.
            digit.color = new Color(digit.color.r / 0.6f, digit.color.g / 0.6f, digit.color.b / 0.6f, 1);
        }
    }

    public bool IsStriked { get { return Striked; } }
}
