/*
 * Drives one selectable segment of a colour wheel. Init picks a sprite and collider series from
 * the wheel's colour count and fetches the child renderers, whose positions mark the tinted
 * layers, colour layer, glow and tick. Mouse handlers scale the segment with iTween and fade its
 * colour layer on hover, and releasing an unfinished segment asks the Wheel to rotate to it and
 * lights its glow. Once Complete is set true, the segment greys out, shows a tick, and turns that
 * tick every frame to match its grandparent's rotation. Init must run before Complete is set true
 * or the mouse handlers fire, since they use the renderers it fetches.
 */
using System;
using UnityEngine;


// =================== class ColorButton ===================
//
public class ColorButton : MonoBehaviour
{
    public ColorWheel Wheel;      // owner of the button widget
    public int Id;              // wheel index
    public int ColorIndex;      // index of color in pallete  

    /// <summary>
    /// Target scales: hover grows to ScaleMax, press shrinks to ScaleMin, and exit and release
    /// return to ScaleNorm.
    /// </summary>
    protected float ScaleDurUp = 0.75f;   // scalable seconds
    protected float ScaleDurDown = 0.75f;   // scalable seconds
    protected float ScaleNorm = 1.00f;
    protected float ScaleMax = 1.05f;
    protected float ScaleMin = 0.98f;

    private SpriteRenderer[] sprites;
    private SpriteRenderer Tick;
    private SpriteRenderer Glow;
    private SpriteRenderer Color;
    private bool complete;

    /// <summary>
    /// Resting alpha of the colour layer; hovering lifts it towards 1.
    /// </summary>
    private float base_color = 0.4f; // base background color

    private delegate void UpdateAction();
    /// <summary>
    /// Starts as a no-op, so Update does nothing until Complete switches it to SetTick.
    /// </summary>
    private UpdateAction CheckUpdate = () => { };


    // ------------------------------
    // Behaviour
    // ------------------------------

    void Start() { 
    }


    //	 Update is called once per frame
    //    
    void Update() {
        CheckUpdate();
    }


    // ------------------------------
    // New functions
    // ------------------------------

    public void Init(int _id, int _color, Sprite[] _sprites, Vector3 _tick_pos) {
        // Up to 3 colours give series 0, 4 colours give 1, 5 give 2, and 6 or more give 3.
        int index = (Wheel.ColorsCount < 3) ? 0 : (Wheel.ColorsCount>6) ? 3 : Wheel.ColorsCount - 3; // index of series Index = [0,3]

        Id = _id;
        ColorIndex = _color;
        // The false branch of the setter touches no renderers, so it works here before they are
        // fetched.
        Complete = false;

        // select one of collider by index
        gameObject.GetComponents<PolygonCollider2D>()[index].enabled = true; 
        
        // Includes inactive children so the hidden tick and glow are found; the indexes below
        // expect at least six renderers in this order.
        sprites = GetComponentsInChildren<SpriteRenderer>(true);
        for (int i = 0; i < sprites.Length-1; i++) {
            // Each series holds five sprites: with 5 colours (series 2) the first five renderers
            // get sprites 10 to 14, each one but the first tinted with the palette colour, and the
            // tick keeps its own sprite.
            sprites[i].sprite = _sprites[index*5+i];
            if (i!=0) sprites[i].color = Reg.ColorsB[ColorIndex];
        }
        
        Tick = sprites[5];
        Tick.gameObject.SetActive(false);
        // The z component of _tick_pos is used as the tick's uniform scale, not as depth.
        Tick.transform.localPosition = new Vector3(_tick_pos.x, _tick_pos.y, 0);
        Tick.transform.localScale = new Vector3(_tick_pos.z, _tick_pos.z, 0);
        Glow = sprites[4];
        Glow.gameObject.SetActive(false);
        Glow.color = new Color(Glow.color.r, Glow.color.g, Glow.color.b, 0.5f);
        Color = sprites[3];
        Color.color = new Color(Color.color.r, Color.color.g, Color.color.b, base_color);
        LightSetAlpha(0f);
    }

    public bool Complete {
        get { return complete; }
        // Only true changes the visuals; setting false stores the flag and leaves any grey look
        // and tick in place.
        set { 
            complete = value;
            if (complete) {
                for (int i = 1; i < 5; i++)
                    sprites[i].color = new Color(0.5f, 0.5f, 0.5f);
                Color.color = new Color(Color.color.r, Color.color.g, Color.color.b,base_color);
                Tick.gameObject.SetActive(true);
                Tick.material.color = new Color(1f,1f,1f,1f);
                SetGlow(false);

                // From now on Update keeps turning the tick every frame.
                CheckUpdate = SetTick; // set to update
            }
        }
    }


    ///============ Button Stuff ===========


    public void OnMouseEnter()
    {
        // Skips the effect while the pointer is over a UI element, so clicks on overlaid windows
        // do not reach the wheel.
        if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject()) return;
        // Stopping first keeps a running tween from fighting the new scale.
        iTween.Stop(gameObject);
        iTween.ScaleTo(gameObject, iTween.Hash("x", ScaleMax, "y", ScaleMax, "time", ScaleDurUp, "easetype", iTween.EaseType.easeOutElastic));
        LightShow();
    }


    public void OnMouseExit()
    {
        if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject()) return;
        iTween.Stop(gameObject);
        iTween.ScaleTo(gameObject, iTween.Hash("x", ScaleNorm, "y", ScaleNorm, "time", ScaleDurDown, "easetype", iTween.EaseType.easeOutElastic));
        LightHide();
    }


    public void OnMouseDown()
    {
        if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject()) return;
        Reg.PlaySound("snd_click");
        iTween.Stop(gameObject);
        iTween.ScaleTo(gameObject, iTween.Hash("x", ScaleMin, "y", ScaleMin, "time", ScaleDurDown, "easetype", iTween.EaseType.easeOutElastic));
    }


    public void OnMouseUp()
    {
         if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject()) return;
        iTween.Stop(gameObject);
        iTween.ScaleTo(gameObject, iTween.Hash("x", ScaleNorm, "y", ScaleNorm, "time", ScaleDurUp, "easetype", iTween.EaseType.easeOutElastic));
        // Completed segments still animate but no longer rotate the wheel; this button's glow is
        // switched on after Wheel.GlowOff has run.
        if (!complete) {
            Wheel.Rotate(Id, ColorIndex, false);
            Wheel.GlowOff();
            SetGlow(true);
            SetGlowTint();
        }
    }


    public void SetGlow(bool _active) {
        Glow.gameObject.SetActive(_active);
    }

    public void SetGlowTint() {
        // Raises only the alpha of the shader's _TintColor, keeping its hue.
        Color c = Glow.material.GetColor("_TintColor");
        Glow.material.SetColor("_TintColor", new Color(c.r, c.g, c.b, 1f));
    }

    /// ====== LiteFX ========
    
    // fast show
    private void LightShow() {        
        // Tweens from 0 to 1 over 0.05 s, calling LightSetAlpha on each update.
        iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1, "time", 0.05f, "easetype", iTween.EaseType.easeInOutSine, "onupdate", "LightSetAlpha"));
    }


    // slow hide
    private void LightHide() {
        iTween.ValueTo(gameObject, iTween.Hash("from", 1, "to", 0, "time", 0.05f, "easetype", iTween.EaseType.easeInOutSine, "onupdate", "LightSetAlpha"));
    }


    // light variation
    private void LightSetAlpha(float _alpha) {
        // Maps 0..1 onto base_color..1: with base 0.4, an input of 0.5 gives 0.4 + 0.5 × 0.6 =
        // 0.7.
        Color.color = new Color(Color.color.r, Color.color.g, Color.color.b, base_color + _alpha*(1f - base_color));
    }

    private void SetTick() { // set angle to make a horizontal tick always
        // Gives the tick the same world rotation as the button's grandparent, whatever the
        // rotation of the button and its parent.
        if (Tick != null) Tick.transform.eulerAngles = transform.parent.parent.eulerAngles;
    }

}
