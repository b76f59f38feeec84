using UnityEngine;


// =================== class ExtraIcon ===================
// The small mark on an upgrade button: its SpriteRenderer shows sprites[(int)Type], hidden for Hidden.
public class ExtraIcon : MonoBehaviour
{
    public enum Type { Tick, Plus, Hidden }

    public Sprite[] sprites = new Sprite[0];    // Tick, Plus

    public void Set(Type _type) {
        gameObject.SetActive(_type != Type.Hidden);
        if (_type != Type.Hidden && (int)_type < sprites.Length) GetComponent<SpriteRenderer>().sprite = sprites[(int)_type];
    }
}
