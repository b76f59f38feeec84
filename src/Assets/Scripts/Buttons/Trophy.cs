using UnityEngine;


// =================== class Trophy ===================
// A trophy in the shop: its picture from Reg.CachedTrophies, faint until won; a count label (TextMesh child).
public class Trophy : MonoBehaviour
{
    private int Id;
    private bool Opened;

    public void SetId(int _id) {
        Id = _id;
        SpriteRenderer picture = GetComponent<SpriteRenderer>();
        if (Id < Reg.CachedTrophies.Length) picture.sprite = Reg.CachedTrophies[Id];
        if (!Opened) picture.color = new Color(1f, 1f, 1f, 0.3f);
    }

    public void Open(bool _new) {
        Opened = true;
        GetComponent<SpriteRenderer>().color = Color.white;
        if (_new) {
            Reg.PlaySound("snd_token");
            iTween.ScaleFrom(gameObject, iTween.Hash("x", 1.5f, "y", 1.5f, "time", 1.2f, "easetype", iTween.EaseType.easeOutElastic));
        }
    }

    public void SetCount(string _text) {
        GetComponentInChildren<TextMesh>(true).text = _text;
    }
}
