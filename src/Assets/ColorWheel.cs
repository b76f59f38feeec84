/*
 * Drives a wheel of colour buttons, one button per scene colour. Init lays the buttons out at
 * equal angles, and Rotate turns the whole wheel so the chosen button comes to the top, then
 * reports the colour to the owning ScreenMosaics. A short tween feeds WaitRotate, which raises
 * NoRotate; while it is above zero, further Rotate calls are ignored. PressNextButton marks a
 * colour finished and presses the first unfinished button. Restart and GlowOff assume Init has
 * already filled buttons.
 */
using UnityEngine;

public class ColorWheel : MonoBehaviour
{
    public ScreenMosaics Scene;
    public Sprite[] sprites;

    ColorButton[] buttons;
    private float angle_next;
    private float angle_step;
    private float angle_add;
    private int NoRotate;

    /// <summary>
    /// Per-button tick setting, picked by ColorsCount - 3, so only wheels of 3 to 6 colours have an
    /// entry.
    /// </summary>
    Vector3[] TickData = new Vector3[]
    {
        new Vector3(0, 0.25f, 0.7f),
        new Vector3(-0.19f, 0.2f, 0.6f),
        new Vector3(0, 0.30f, 0.57f),
        new Vector3(0, 0.31f, 0.55f)
    };

    void Start()
    {
        buttons = GetComponentsInChildren<ColorButton>();
        foreach (ColorButton b in buttons)
            b.gameObject.SetActive(false);
    }

    public void Init()
    {
        // A 4-colour wheel is offset by -45 degrees; other counts start at 0.
        angle_add = (Scene.ColorsCount == 4) ? -45 : 0;
        angle_next = angle_add;
		// Integer division before conversion: 3 colours give 120, 5 give 72, 6 give 60.
		angle_step = 360 / Scene.ColorsCount;
        // Passing true also finds buttons that Start hid.
        buttons = GetComponentsInChildren<ColorButton>(true);
        for (int i = 0; i < buttons.Length; ++i)
        {
            if (i < Scene.ColorsCount)
            {
                buttons[i].Init(i, Scene.SceneColors[i], sprites, TickData[Scene.ColorsCount-3]);
                buttons[i].transform.Rotate(new Vector3(0, 0, angle_step * i + angle_add));
                buttons[i].gameObject.SetActive(true);
            }
            else
                buttons[i].gameObject.SetActive(false);
        }
        buttons[0].SetGlow(true);
    }

    public bool Rotate(int _button_id, int _color_id, bool _restart = false)
    {
        // NoRotate goes from 10 down to 0 during the 0.25 s value tween below, so clicks in that
        // window are rejected.
        if (NoRotate > 0)
            return false;
        // Skip if the wheel already targets this button, written either as a negative angle or as
        // its +360 form.
        if (angle_next == -_button_id * angle_step || angle_next == 360 - _button_id * angle_step)
            return false;
        angle_next = -_button_id * angle_step;
		// Picks the shorter turn for the last button: with step 120, button 2 gives -240, which
		// equals 120 - 360 and becomes 120.
		if (angle_next == angle_step - 360)
			angle_next += 360;

        iTween.Stop(gameObject);
        iTween.RotateTo(gameObject, iTween.Hash("z", angle_next, "time", Reg.WheelDuration, "easetype", iTween.EaseType.easeOutElastic));
        iTween.ValueTo(gameObject, iTween.Hash("from", 10, "to", 0, "time", 0.25f, "easetype", iTween.EaseType.easeInOutSine, "onupdate", "WaitRotate"));
        // Restart sets the colour itself, so it passes true here to skip this call.
        if (!_restart)
			Scene.SetColor(_color_id, false, false);
        return true;
    }

    public int ColorsCount
    {
        get { return Scene.ColorsCount; }
    }

    public bool PressNextButton(int _color_id)
    {
        bool ok = false;
        // Without the true flag only active buttons are returned, so hidden slots are never
        // pressed.
        ColorButton[] col = GetComponentsInChildren<ColorButton>();
        foreach (ColorButton b in col)
        {
            if (b.ColorIndex == _color_id)
                b.Complete = true;
        }
        foreach (ColorButton b in col)
        {
            if (!b.Complete)
            {
                ok = true;
                // Presses the first unfinished button as if clicked; returns false when every
                // button is complete.
                b.OnMouseUp();
                break;
            }
        }
        return ok;
    }

    public void Restart()
    {
        for (int i = 0; i < Scene.ColorsCount; ++i)
        {
            buttons[i].gameObject.SetActive(true);
            buttons[i].Init(i, Scene.SceneColors[i], sprites, TickData[Scene.ColorsCount - 3]);
        }
	    buttons[0].SetGlow(true);
        // Turns the wheel back to button 0 without setting the colour, which the next line then
        // does with different flags.
        Rotate(0, Scene.SceneColors[0], true);
        Scene.SetColor(Scene.SceneColors[0], false, true);
    }

    public void GlowOff()
    {
        for (int i = 0; i < Scene.ColorsCount; ++i)
            buttons[i].SetGlow(false);
    }

    /// <summary>
    /// Called on every update of the ValueTo tween; rounding makes NoRotate reach 0 only near the
    /// end.
    /// </summary>
    void WaitRotate(float _norotate){ NoRotate = Mathf.RoundToInt(_norotate); }
}
