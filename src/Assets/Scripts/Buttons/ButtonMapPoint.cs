using UnityEngine;


// =================== class ButtonMapPoint ===================
// A level on the map: its sprite pack shows the stars won (0..3) or marks the newest level (4);
// a click asks the parent (the map) to open level Num.
public class ButtonMapPoint : SpriteButton
{
    private int num;

    public int Num {
        get { return num; }
        set {
            num = value;
            onUp = "OpenLevelNum";
            onUpParameter = num.ToString();
        }
    }

    // size in units
    public float Width {
        get { return GetSprite.bounds.size.x; }
    }

    public float Height {
        get { return GetSprite.bounds.size.y; }
    }

    public void SetStars(int _stars) {
        NumPack = _stars;
    }
}
