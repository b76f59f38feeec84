// Stands in for the scene ScreenMosaics: the board (CellsField), clues, wheel, pet, bonuses, mistake counter and controls.
using UnityEngine;

/// <summary>
/// Registers the builder of the level scene ScreenMosaics. It builds the board's template parts
/// under CellsField: one Cell, fourteen frames, seven markers and the digit chain with its sprites.
/// It then adds a color wheel of six buttons, a HUD with coins, a mistake counter, three bonus
/// buttons and two controls, and also the pet, a flying message and a popup. Every object is made
/// first and then handed to ScreenMosaics by member name, and imagesCells is set directly to an
/// empty array.
/// </summary>
public static class LevelScene
{
    public static void Register()
    {
        EngineLoop.RegisterScene("ScreenMosaics", Build);
    }

    // the back image is the first renderer (the screen's fades skip it); the board's parts live in CellsField;
    // chain[0], the digit the clues and the chain are cloned from, is active and blank
    static void Build()
    {
        Host.AddCamera();
        GameObject screen = Host.AddChild(null, "ScreenMosaics");
        ScreenMosaics sm = screen.AddComponent<ScreenMosaics>();
        GameObject back = Host.AddSprite(screen, "Back", 0, 0, Host.Blank("background_1", 1366, 768)).gameObject;

        GameObject field = Host.AddChild(screen, "CellsField");
        Cell cell = Host.AddSprite(field, "Cell", 0, 0, null).gameObject.AddComponent<Cell>();
        cell.gameObject.layer = 8;
        Host.Set(cell, "LevelMosaics", sm);
        SpriteRenderer[] frames = new SpriteRenderer[14];
        for (int i = 0; i < frames.Length; i++) frames[i] = Host.AddSprite(field, "Frame" + i, 0, 0, Host.Blank("frame" + i, 210, 210));
        GameObject[] markers = new GameObject[7];
        for (int i = 0; i < markers.Length; i++) markers[i] = Host.AddSprite(field, "Marker" + i, 0, 0, Host.Blank("marker", 40, 40)).gameObject;
        Digit[] chain = new Digit[Reg.ChainMax];
        for (int i = 0; i < chain.Length; i++)
        {
            SpriteRenderer digit = Host.AddSprite(field, "Digit", 0, 0, null);
            chain[i] = digit.gameObject.AddComponent<Digit>();
            // Each digit gets its own Strike child sprite, handed to the Digit as its strike
            // member.
            Host.Set(chain[i], "strike", Host.AddSprite(digit.gameObject, "Strike", 0, 0, Host.Blank("strike", 24, 24)));
            digit.gameObject.SetActive(i == 0);
        }
        // The sprites number one more than the chain, indices 0 to ChainMax. With a ChainMax of 5,
        // for example, there would be five digits and six sprites, digit_0 to digit_5.
        Sprite[] digits = new Sprite[Reg.ChainMax + 1];
        for (int i = 0; i < digits.Length; i++) digits[i] = Host.Blank("digit_" + i, 24, 24);

        GameObject wheel = Host.AddChild(screen, "Wheel", 5.2f, -1.5f);
        ColorWheel cw = wheel.AddComponent<ColorWheel>();
        cw.Scene = sm;
        cw.sprites = new Sprite[20];
        // The 20 wheel sprites are named in groups of five: i / 5 + 3 runs from 3 to 6 and i % 5
        // from 0 to 4. So i = 7 gives wheel4_2 and i = 19 gives wheel6_4.
        for (int i = 0; i < cw.sprites.Length; i++) cw.sprites[i] = Host.Blank("wheel" + (i / 5 + 3) + "_" + i % 5, 200, 200);
        string[] parts = { "Base", "Shade", "Rim", "Color", "Glow", "Tick" };
        Material glow = new Material(Shader.Find("Legacy Shaders/Particles/Additive"));   // a glow's additive material: _TintColor, no _Color
        for (int b = 0; b < 6; b++)
        {
            GameObject button = Host.AddChild(wheel, "ColorButton" + (b + 1));
            button.AddComponent<ColorButton>().Wheel = cw;
            // Each button carries four polygon colliders, all disabled, so none of them takes hits
            // until code enables one.
            for (int k = 0; k < 4; k++) button.AddComponent<PolygonCollider2D>().enabled = false;
            // The six parts are added in order Base, Shade, Rim, Color, Glow, Tick; only Tick gets
            // a sprite here.
            foreach (string part in parts) Host.AddSprite(button, part, 0, 0, part == "Tick" ? Host.Blank("tick", 40, 40) : null);
            // One material instance is shared by all six Glow renderers through sharedMaterial, so
            // a change to it shows on every button.
            button.transform.Find("Glow").GetComponent<SpriteRenderer>().sharedMaterial = glow;
        }

        GameObject hud = Host.AddChild(screen, "Panel");
        Host.AddSprite(hud, "CoinIcon", -6.2f, 3.3f, Host.Blank("coin", 40, 40));
        TextMesh coins = Host.AddChild(hud, "Coins", -5.6f, 3.3f).AddComponent<TextMesh>();
        SpriteRenderer counter = Host.AddSprite(hud, "MistakeCounter", 5.2f, 3f, Host.Blank("mistakes_back", 120, 120));
        Sprite[] marks = { Host.Blank("mistake_empty", 40, 40), Host.Blank("mistake", 40, 40) };
        // The counter's frames are the empty mark at index 0 and the set mark at index 1; its
        // Mistake child starts on index 0.
        Host.Set(counter.gameObject.AddComponent<MistakeCounter>(), "Frames", marks);
        Host.AddSprite(counter.gameObject, "Mistake", 0, 0, marks[0]);
        string[] buffNames = { "Eye", "Hammer", "Area" }, buffCalls = { "BuffEye", "BuffHammerSelect", "BuffAreaSelect" };
        SpriteButtonBuff[] buffs = new SpriteButtonBuff[3];
        for (int i = 0; i < buffs.Length; i++)
        {
            // Bonus buttons step 0.8 units down from y 1.9: Eye at 1.9, Hammer at 1.1 and Area at
            // 0.3. Each sends its buffCalls entry to the screen with no argument.
            buffs[i] = Host.AddSpriteButton<SpriteButtonBuff>(hud, buffNames[i], 6.2f, 1.9f - i * 0.8f, screen, buffCalls[i], null, 4);
            // Id keeps the button's index, from 0 for Eye to 2 for Area.
            buffs[i].Id = i;
        }
        Host.AddSpriteButton<SpriteButton>(hud, "Menu", 6.3f, -3.3f, screen, "OpenIngame");
        Host.AddSpriteButton<SpriteButton>(hud, "MouseSwitch", 5.4f, -3.3f, screen, "MouseSwitch");

        GameObject pet = Host.AddChild(screen, "Pet");
        Pet animal = pet.AddComponent<Pet>();
        Host.AddSprite(pet, "Tail", 0.2f, -0.1f, Host.Blank("pet_tail", 40, 40));
        Host.AddSprite(pet, "Body", 0, 0, Host.Blank("pet_body", 60, 60));
        GameObject head = Host.AddSprite(pet, "Head", 0, 0.3f, Host.Blank("pet_head", 60, 60)).gameObject;
        // Face parts are children of Head, so they move with it. Each sprite is named pet_ plus
        // the lower-case part name, such as pet_eyelids.
        foreach (string part in new[] { "Ears", "Eyes", "Nose", "Eyelids", "Mouth" }) Host.AddSprite(head, part, 0, 0, Host.Blank("pet_" + part.ToLower(), 40, 20));

        // The flying message starts 10 units up, far above the other parts.
        GameObject message = Host.AddChild(screen, "FlyingMessage", 0, 10);
        FlyingMessage fm = message.AddComponent<FlyingMessage>();
        Host.AddSprite(message, "Icon", 0, 0, Host.Blank("coin", 40, 40));
        Host.AddChild(message, "Text").AddComponent<TextMesh>();

        GameObject popup = Host.AddSprite(screen, "Popup", 0, 4.4f, Host.Blank("popup", 600, 80)).gameObject;
        Host.AddChild(popup, "Text").AddComponent<TextMesh>();

        // Wiring comes after every part exists; each string is the ScreenMosaics member that
        // receives the object.
        Host.Set(sm, "originalCell", cell);
        Host.Set(sm, "coinsLabel", coins);
        Host.Set(sm, "imageBack", back);
        Host.Set(sm, "Wheel", cw);
        Host.Set(sm, "MessageFlying", fm);
        Host.Set(sm, "Animal", animal);
        Host.Set(sm, "Frames", frames);
        Host.Set(sm, "Buffs", buffs);
        Host.Set(sm, "Markers", markers);
        Host.Set(sm, "chain", chain);
        Host.Set(sm, "chainDigit", digits);
        Host.Set(sm, "MusicTracks", new[] { "music_level1", "music_level2", "music_level3" });
        sm.imagesCells = new Sprite[0];
    }
}
