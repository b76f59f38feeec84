// Stands in for the scene ScreenShop and the prefab WindowUpgradePopup.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Registers the ScreenShop builder and the WindowUpgradePopup prefab builder. Shop makes the back,
/// a Decor template sprite, two rows of four upgrade buttons through Upgrade, ten trophies with
/// count labels and a bank label. It puts Close on a separate root and passes the parts to
/// ScreenShop by member name. Popup returns a window whose WUpgradePopup gets its images, comment
/// and button by direct assignment.
/// </summary>
public static class ShopScene
{
    public static void Register()
    {
        EngineLoop.RegisterScene("ScreenShop", Shop);
        EngineLoop.RegisterPrefab("WindowUpgradePopup", Popup);
    }

    // decorations are clones of Decor placed on the wall; Close sits beside the screen, so an open popup's Close is found first
    static void Shop()
    {
        Camera cam = Host.AddCamera();
        GameObject screen = Host.AddChild(null, "ScreenShop");
        ScreenShop ss = screen.AddComponent<ScreenShop>();
        SpriteRenderer back = Host.AddSprite(screen, "ShopBack", 0, 0, Host.Blank("shop_back", 1366, 768));
        SpriteRenderer decor = Host.AddSprite(screen, "Decor", 0, 0, null);
        decor.sortingOrder = 5;
        string[] bonuses = { "BonusEye", "BonusHammer", "BonusArea", "BonusMistakes" };
        SpriteButtonUpgrade[] bonusBuffs = new SpriteButtonUpgrade[4];
        SpriteButtonUpgrade[] decorBuffs = new SpriteButtonUpgrade[4];
        // Both rows start at x -4.5 and step 1.5, so their buttons sit at -4.5, -3, -1.5 and 0.
        // Decor upgrades use row y -1.3 and pass 1 as _packs; bonus upgrades use row y -2.9 and
        // pass 3.
        for (int i = 0; i < 4; i++) decorBuffs[i] = Upgrade(screen, "Decor" + (i + 1), -4.5f + i * 1.5f, -1.3f, "UpgradeDecor", i, 1);
        for (int i = 0; i < 4; i++) bonusBuffs[i] = Upgrade(screen, bonuses[i], -4.5f + i * 1.5f, -2.9f, "UpgradeBonus", i, 3);
        for (int i = 0; i < 10; i++)
        {
            // Trophies fill two rows of five. i % 5 picks the column in 1.1-unit steps from x 1.6,
            // and i / 5 picks the row 1.5 units down from y -1.2. So Trophy7 (i = 6) sits at x
            // 2.7, y -2.7.
            GameObject trophy = Host.AddSprite(screen, "Trophy" + (i + 1), 1.6f + i % 5 * 1.1f, -1.2f - i / 5 * 1.5f, null).gameObject;
            trophy.AddComponent<Trophy>();
            Host.AddChild(trophy, "Count", 0, -0.5f).AddComponent<TextMesh>();
        }
        TextMesh bank = Host.AddChild(screen, "Bank", -5.6f, 3.3f).AddComponent<TextMesh>();
        GameObject ui = Host.AddChild(null, "ShopControls");
        Host.AddSpriteButton<SpriteButton>(ui, "Close", 6.3f, 3.3f, screen, "Close");
        Host.Set(ss, "BackImage", back);
        Host.Set(ss, "SceneCamera", cam);
        Host.Set(ss, "MusicTracks", new[] { "music_shop" });
        Host.Set(ss, "OriginalDecor", decor);
        Host.Set(ss, "BonusBuffs", bonusBuffs);
        Host.Set(ss, "DecorBuffs", decorBuffs);
        Host.Set(ss, "Bank", bank);
    }

    // an upgrade button with its mark (tick, plus)
    static SpriteButtonUpgrade Upgrade(GameObject _screen, string _name, float _x, float _y, string _onUp, int _num, int _packs)
    {
        // Each button sends _onUp to the screen with its index as a string argument, so the one
        // handler can tell the four buttons apart.
        SpriteButtonUpgrade b = Host.AddSpriteButton<SpriteButtonUpgrade>(_screen, _name, _x, _y, _screen, _onUp, _num.ToString(), _packs, 120);
        ExtraIcon icon = Host.AddSprite(b.gameObject, "ExtraIcon", 0.45f, 0.45f, null).gameObject.AddComponent<ExtraIcon>();
        // The extra icon's sprites are the tick at index 0 and the plus at index 1.
        icon.sprites = new[] { Host.Blank("icon_tick", 40, 40), Host.Blank("icon_plus", 40, 40) };
        return b;
    }

    // images: the item now and next; the Upgrade button shows the price and has a disabled sprite
    static GameObject Popup()
    {
        GameObject root = Host.AddWindow("WindowUpgradePopup", out GameObject w, 700, 450);
        WUpgradePopup wu = root.AddComponent<WUpgradePopup>();
        Image now = Host.AddUI(w, "ImageNow", -1.6f, 0.5f, 200, 200).AddComponent<Image>();
        Image next = Host.AddUI(w, "ImageNext", 1.6f, 0.5f, 200, 200).AddComponent<Image>();
        Text comment = Host.AddText(w, "Comment", "", 0, -0.9f);
        Button upgrade = Host.AddButton(w, "Upgrade", wu.Upgrade, 0, -1.6f);
        upgrade.GetComponent<Image>().sprite = Host.Blank("button_upgrade", 200, 50);
        // The new SpriteState sets only the disabled sprite; its highlighted and pressed sprites
        // are left unset.
        upgrade.spriteState = new SpriteState { disabledSprite = Host.Blank("button_upgrade_disabled", 200, 50) };
        // Price is a child text sized to the 200 by 50 button.
        Host.AddText(upgrade.gameObject, "Price", "", 0, 0, 200, 50);
        Host.AddButton(w, "Close", wu.Close, 3f, 1.8f, 50, 50);
        wu.Images = new[] { now, next };
        wu.TextComment = comment;
        wu.ButtonUpgrade = upgrade;
        return root;
    }
}
