// Stands in for the scene ScreenMain: parallax layers, the logo, the greeting and the menu.
using UnityEngine;

/// <summary>
/// Registers the builder of ScreenMain. Under the ScreenMain root it makes a camera, three stacked
/// background sprites and a greeting label, and passes them to the component by member name.
/// Outside that root it adds a logo sprite and a Menu canvas whose six buttons call the component's
/// open methods directly.
/// </summary>
public static class MainScene
{
    public static void Register()
    {
        EngineLoop.RegisterScene("ScreenMain", Build);
    }

    static void Build()
    {
        Camera cam = Host.AddCamera();
        GameObject screen = Host.AddChild(null, "ScreenMain");
        ScreenMain sm = screen.AddComponent<ScreenMain>();
        SpriteRenderer back = Host.AddSprite(screen, "Sky", 0, 0, Host.Blank("main_sky", 1366, 768));
        Host.AddSprite(screen, "Hills", 0, 0, Host.Blank("main_hills", 1500, 400));
        Host.AddSprite(screen, "Trees", 0, 0, Host.Blank("main_trees", 1600, 300));
        TextMesh welcome = Host.AddChild(screen, "WelcomePlayer", 0, -0.6f).AddComponent<TextMesh>();
        Host.Set(sm, "BackImage", back);
        Host.Set(sm, "SceneCamera", cam);
        Host.Set(sm, "MusicTracks", new[] { "music_menu" });
        Host.Set(sm, "WelcomePlayer", welcome);

        // The logo and the menu have no parent, so they stay outside the screen root and its
        // transform.
        Host.AddSprite(null, "game_logo", 0, 2.3f, null);
        GameObject menu = Host.AddUI(null, "Menu", 0, 0, 1366, 768);
        menu.AddComponent<Canvas>();
        Host.AddButton(menu, "Map", sm.OpenMap, 0, -1.4f);
        Host.AddButton(menu, "Free", sm.OpenFree, 0, -2.1f);
        Host.AddButton(menu, "Profiles", sm.OpenProfiles, -4.5f, -2.8f);
        Host.AddButton(menu, "Settings", sm.OpenSettings, -2.2f, -2.8f);
        Host.AddButton(menu, "Help", sm.OpenHelp, 2.2f, -2.8f);
        Host.AddButton(menu, "Exit", sm.OpenExit, 4.5f, -2.8f);
    }
}
