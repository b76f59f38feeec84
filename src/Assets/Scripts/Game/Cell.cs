using UnityEngine;



// =================== class Cell ===================
//
public class Cell : MonoBehaviour
{

    // -- Public --
    [SerializeField]
    ScreenMosaics LevelMosaics;   // link to levels


    // for sprite selecting
    public int x;
    public int y;
    public int ColorId;

    // -- Private --
    
    // Link to sprite in level
    private SpriteRenderer sprite;
    private Sprite img;          // cell picture
    private bool opened;        // cell is already opened
    
    // These private fields used for recovery of state when mouse drag out cell
    private bool[] mistakes = new bool[16]; // for each color if cell wrong to complete game
    private bool[] empty    = new bool[16]; // for each color if cell is already empty


    // ---


    // Use this for initialization
    void Awake() {
        this.sprite = GetComponent<SpriteRenderer>();
        SetOpened = false;
    }


    public void Restart(int _color_id) { 
        SetOpened = false;
        mistakes = new bool[16]; // already checked
        empty = new bool[16];    // now it's empty
        SetSpriteByColorId(_color_id, false);

    }


    public bool IsOpened {
        get { return opened; }
    }

    public bool SetOpened {
        set { opened = value; }
    }


    // initial loading a cell from level matrix
    public void SetCell(int _x, int _y, int _c) {
        x = _x;
        y = _y;
        ColorId = _c;
    }


    public int OpenCell(int _color_id, bool _is_left, bool _is_bonus = false) {
        if (IsOpened || empty[_color_id] || mistakes[_color_id]) 
            return 0; // do nothing

        if (_is_bonus) { // opened by a bonus
            if (ColorId == _color_id) {
                SetOpened = true;
                sprite.sprite = LevelMosaics.imagesCells[ColorId];
            } else {
                empty[_color_id] = true;
                sprite.sprite = LevelMosaics.imagesCells[ScreenMosaics.CellO];
            }
            TweenScaleDown();
        } else if (ColorId == _color_id) {  // cell has the selected color
            SetOpened = true;
            sprite.sprite = LevelMosaics.imagesCells[ColorId];
            TweenScaleDown();

            if (_is_left) return 1; // delete cell form array
            // mistake on equal color
            LevelMosaics.AddMistake();
            return -1;
            
        } else if (ColorId!=_color_id) {
            if (_is_left) {
                sprite.sprite = LevelMosaics.imagesCells[ScreenMosaics.CellX];
                mistakes[_color_id] = true; // remember that this cell must not be opened with this color
                TweenScaleDown();
                LevelMosaics.AddMistake();
                return -1;
            } else { // right click            
                sprite.sprite = LevelMosaics.imagesCells[ScreenMosaics.CellO];
                empty[_color_id] = true;
                TweenScaleDown();
                return 1;
            }
        }
        return 0; // to next cell in rows
    }


    public void SetSpriteByColorId(int _color_id, bool _empty) { // sprite from img-indexes
        if (opened)
            sprite.sprite = LevelMosaics.imagesCells[ColorId];
        else if (empty[_color_id]) 
            sprite.sprite = LevelMosaics.imagesCells[ScreenMosaics.CellO];
        else if (mistakes[_color_id])
            sprite.sprite = LevelMosaics.imagesCells[ScreenMosaics.CellX];
        else if (_empty) {
            empty[_color_id] = true;
             sprite.sprite = LevelMosaics.imagesCells[ScreenMosaics.CellO];
        } else 
            sprite.sprite = LevelMosaics.imagesCells[0];
    }


    private void SetBase() {
        sprite.sortingOrder = 21;
        iTween.Stop(gameObject);
    }


    private void TweenScaleDown() {
        sprite.transform.localScale = new Vector2(1.45f,1.45f);
        sprite.sortingOrder = 22;
        iTween.Stop(gameObject);
        iTween.ScaleTo(gameObject, iTween.Hash("x",1f,"y",1f,"time",0.95f,"easetype", iTween.EaseType.easeOutElastic, "oncomplete", "SetBase"));
    }
}
