using UnityEngine;


// =================== class SpriteButtonBuff ===================
// A bonus in a level: shows its upgrade level's pack, is emptied when used and refills over
// Reg.BuffsCooldowns[Id] seconds (faint while refilling); clicks count only when it is full.
public class SpriteButtonBuff : SpriteButton
{
    public int Id;                  // 0 eye, 1 hammer, 2 area

    private float Charge = 1f;      // 0 empty .. 1 ready
    private const float Boost = 0.1f;   // share of the refill a token brings

    protected override void Start() {
        NumPack = Reg.UpBuffs[Id];
        ShowCharge();
    }

    void Update() {
        if (Charge < 1f) AddCharge(Time.deltaTime / Reg.BuffsCooldowns[Id]);
    }

    public void Ready() {
        Charge = 1f;
        ShowCharge();
    }

    public void Recharge() {
        Charge = 0f;
        ShowCharge();
    }

    public void ChargeBoost() {
        if (Charge < 1f) AddCharge(Boost);
    }

    private void AddCharge(float _part) {
        Charge = Mathf.Min(1f, Charge + _part);
        ShowCharge();
    }

    private void ShowCharge() {
        GetSprite.color = new Color(1f, 1f, 1f, Charge < 1f ? 0.25f + 0.5f * Charge : 1f);
    }

    protected override void Action() {
        if (Charge >= 1f) base.Action();
    }
}
