using UnityEngine;


// =================== class SpriteButtonUpgrade ===================
// A shop button with a mark (ExtraIcon child): ticked when owned, plus when affordable.
public class SpriteButtonUpgrade : SpriteButton
{
    private ExtraIcon icon;

    public void SetIcon(ExtraIcon.Type _type) {
        if (icon == null) icon = GetComponentInChildren<ExtraIcon>(true);
        icon.Set(_type);
    }
}
