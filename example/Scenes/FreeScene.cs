// Stands in for the scene ScreenFree: level pictures (clones of Frame) in a scroll group, pages, title and buttons.
using UnityEngine;

/// <summary>
/// Registers a builder under the scene name ScreenFree, so the level-select screen is made in code
/// when that scene loads. The builder makes a camera, a root carrying ScreenFree, a back sprite, a
/// scroll group holding a single Frame button with icon, lock and tick sprites, two labels and
/// three sprite buttons. It then passes each part to the ScreenFree component by member name.
/// </summary>
public static class FreeScene
{
    public static void Register()
    {
        EngineLoop.RegisterScene("ScreenFree", Build);
    }

    static void Build()
    {
        Camera cam = Host.AddCamera();
        GameObject screen = Host.AddChild(null, "ScreenFree");
        ScreenFree sf = screen.AddComponent<ScreenFree>();
        SpriteRenderer back = Host.AddSprite(screen, "FreeBack", 0, 0, Host.Blank("free_back", 1366, 768));
        GameObject scroll = Host.AddChild(screen, "ScrollGroup");
        // Frame sends no message of its own; it is the one level button handed over as
        // LevelButton.
        SpriteButtonFrame frame = Host.AddSpriteButton<SpriteButtonFrame>(scroll, "Frame", 0, 0, screen, null, null, 1, 180);
        frame.Icon = Host.AddSprite(frame.gameObject, "Icon", 0, 0, null);
        frame.Lock = Host.AddSprite(frame.gameObject, "Lock", 0, 0, Host.Blank("lock", 60, 60));
        frame.Tick = Host.AddSprite(frame.gameObject, "Tick", 0.7f, -0.6f, null);
        // TickSprites holds two choices: the plain tick at index 0 and the new tick at index 1.
        frame.TickSprites = new[] { Host.Blank("tick", 40, 40), Host.Blank("tick_new", 40, 40) };
        frame.Icon.sortingOrder = 1;
        // Icon draws at order 1, and Lock and Tick at order 2, so both marks sit over the picture.
        frame.Lock.sortingOrder = frame.Tick.sortingOrder = 2;
        TextMesh title = Host.AddChild(screen, "Title", 0, 3.3f).AddComponent<TextMesh>();
        TextMesh pages = Host.AddChild(screen, "Pages", 0, -3.4f).AddComponent<TextMesh>();
        SpriteButton left = Host.AddSpriteButton<SpriteButton>(screen, "Left", -6.2f, 0, screen, "ShiftLeft");
        SpriteButton right = Host.AddSpriteButton<SpriteButton>(screen, "Right", 6.2f, 0, screen, "ShiftRight");
        Host.AddSpriteButton<SpriteButton>(screen, "Close", 6.3f, 3.3f, screen, "Close");
        // Wiring comes last, once every referenced object exists; each string names the ScreenFree
        // member that receives the object.
        Host.Set(sf, "BackImage", back);
        Host.Set(sf, "SceneCamera", cam);
        Host.Set(sf, "MusicTracks", new[] { "music_free" });
        Host.Set(sf, "LevelButton", frame);
        Host.Set(sf, "ScrollGroup", scroll);
        Host.Set(sf, "ButtonLeft", left);
        Host.Set(sf, "ButtonRight", right);
        Host.Set(sf, "LabelPages", pages);
        Host.Set(sf, "LabelTitle", title);
    }
}
