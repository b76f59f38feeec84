using UnityEngine;


// =================== class SpriteButton ===================
// A button drawn by its SpriteRenderer: sprites come in packs of three (normal, over, pressed),
// NumPack picks the pack; a click sends onUp (with onUpParameter when set) to parent.
public class SpriteButton : MonoBehaviour
{
    public Sprite[] sprites = new Sprite[0];
    public GameObject parent;           // receiver of onUp
    public string onUp;
    public string onUpParameter;

    protected const int Normal = 0, Over = 1, Pressed = 2;

    private int numPack;
    private bool over, pressed;
    private SpriteRenderer render;


    // ------------------------------
    // Behaviour
    // ------------------------------

    protected virtual void Start() {
        ShowSprite();
    }


    // ------------------------------
    // New functions
    // ------------------------------

    public int NumPack {
        get { return numPack; }
        set { numPack = value; ShowSprite(); }
    }

    public SpriteRenderer GetSprite {
        get {
            if (render == null) render = GetComponent<SpriteRenderer>();
            return render;
        }
    }

    protected void ShowSprite() {
        int state = pressed ? Pressed : over ? Over : Normal;
        int index = numPack * 3 + state;
        if (index >= sprites.Length) index = numPack * 3;
        if (index < sprites.Length && GetSprite != null) GetSprite.sprite = sprites[index];
    }

    // what a click does
    protected virtual void Action() {
        if (parent == null || string.IsNullOrEmpty(onUp)) return;
        if (string.IsNullOrEmpty(onUpParameter)) parent.SendMessage(onUp);
        else parent.SendMessage(onUp, onUpParameter);
    }


    ///============ Button Stuff ===========

    public void OnMouseEnter() {
        if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject()) return;
        over = true;
        ShowSprite();
    }

    public void OnMouseExit() {
        over = false;
        ShowSprite();
    }

    public void OnMouseDown() {
        if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject()) return;
        Reg.PlaySound("snd_click");
        pressed = true;
        ShowSprite();
    }

    public void OnMouseUp() {
        if (!pressed) return;
        pressed = false;
        ShowSprite();
        if (over) Action();
    }
}
