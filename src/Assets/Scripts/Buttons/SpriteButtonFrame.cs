using UnityEngine;


// =================== class SpriteButtonFrame ===================
// A level picture in free play: a locked one asks the parent to say so,
// an open one sets the level to load and asks the parent to open it.
public class SpriteButtonFrame : SpriteButton
{
    public SpriteRenderer Icon;         // the level's picture (child)
    public SpriteRenderer Lock;         // lock mark (child)
    public SpriteRenderer Tick;         // passed mark (child)
    public Sprite[] TickSprites = new Sprite[0];    // plain tick, new tick

    private int Num;
    private bool Locked;

    public void SetIcon(int _num, Sprite _sprite) {
        Num = _num;
        Icon.sprite = _sprite;
    }

    public void SetLock(bool _locked) {
        Locked = _locked;
        Lock.gameObject.SetActive(_locked);
        Icon.gameObject.SetActive(!_locked);
    }

    public void SetTick(bool _shown, bool _new) {
        Tick.gameObject.SetActive(_shown);
        int index = _new ? 1 : 0;
        if (index < TickSprites.Length) Tick.sprite = TickSprites[index];
    }

    protected override void Action() {
        if (parent == null) return;
        if (Locked) {
            parent.SendMessage("OpenLockedInfo");
        } else {
            Reg.LevelToLoad = Num + 1;
            parent.SendMessage("OpenLevel");
        }
    }
}
