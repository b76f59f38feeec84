// Stands in for the level's prefabs: WindowSummary, WindowIngame, FlyingToken, ParticlesFly, ParticlesRing, ParticlesSplash, AnimFlash.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Registers seven prefab builders with the engine loop by name; each builder makes a fresh object
/// tree when called and returns its root. Summary and Ingame build UI windows whose components find
/// some parts through Host.Set and others by the order in which children are added. Token, the
/// three particle builders and Flash each build a single sprite or particle object.
/// </summary>
public static class LevelPrefabs
{
    public static void Register()
    {
        EngineLoop.RegisterPrefab("WindowSummary", Summary);
        EngineLoop.RegisterPrefab("WindowIngame", Ingame);
        EngineLoop.RegisterPrefab("FlyingToken", Token);
        // ParticlesFly reuses the plain particle builder and adds its component, returning the
        // same object through gameObject; Ring and Splash stay bare particle systems.
        EngineLoop.RegisterPrefab("ParticlesFly", () => Particles("ParticlesFly").AddComponent<ParticlesFly>().gameObject);
        EngineLoop.RegisterPrefab("ParticlesRing", () => Particles("ParticlesRing"));
        EngineLoop.RegisterPrefab("ParticlesSplash", () => Particles("ParticlesSplash"));
        EngineLoop.RegisterPrefab("AnimFlash", Flash);
    }

    // images in order: the picture's piece, the panel, three task icons, the stars' holder (stars inside), Close and its icon;
    // texts: title, the three tasks
    static GameObject Summary()
    {
        GameObject root = Host.AddUI(null, "WindowSummary", 0, 0, 1366, 768);
        root.AddComponent<Canvas>();
        root.AddComponent<CanvasGroup>();
        WSummary ws = root.AddComponent<WSummary>();
        GameObject picture = Host.AddUI(root, "Picture", 0, 0, 800, 600);
        picture.AddComponent<CanvasGroup>();
        WSummaryPicture wp = picture.AddComponent<WSummaryPicture>();
        Host.AddUI(picture, "Piece", 0, 0, 40, 40).AddComponent<Image>();
        GameObject w = Host.AddUI(root, "Window", 0, -0.2f, 700, 330);
        w.AddComponent<Canvas>();
        w.AddComponent<CanvasGroup>();
        w.AddComponent<Image>();
        Host.AddText(w, "Title", "", 0, 1.2f);
        // Task rows step down 0.5 units: Task1 at y 0.6, Task2 at 0.1 and Task3 at -0.4. The icons
        // on the next line use the same y values, so each icon lines up with its task.
        for (int i = 0; i < 3; i++) Host.AddText(w, "Task" + (i + 1), "", 0.3f, 0.6f - i * 0.5f);
        for (int i = 0; i < 3; i++) Host.AddUI(w, "TaskIcon" + (i + 1), -2.8f, 0.6f - i * 0.5f, 40, 40).AddComponent<Image>().sprite = Host.Blank("task" + i, 40, 40);
        GameObject holder = Host.AddUI(w, "Stars", 0, -1.1f, 300, 100);
        holder.AddComponent<Image>().sprite = Host.Blank("stars_back", 300, 100);
        Image[] stars = new Image[3];
        for (int i = 0; i < 3; i++)
        {
            // (i - 1) * 0.9 centres the three stars on the holder at x -0.9, 0 and 0.9.
            stars[i] = Host.AddUI(holder, "Star" + (i + 1), (i - 1) * 0.9f, 0, 80, 80).AddComponent<Image>();
            stars[i].sprite = Host.Blank("star", 80, 80);
        }
        // Close calls WSummary.Close directly, and its icon is added as a child image of the
        // button.
        Button close = Host.AddButton(w, "Close", ws.Close, 3.2f, 1.4f, 50, 50);
        Host.AddUI(close.gameObject, "Icon", 0, 0, 30, 30).AddComponent<Image>().sprite = Host.Blank("close", 30, 30);
        // Only Stars and Picture are passed to WSummary by name.
        Host.Set(ws, "Stars", stars);
        Host.Set(ws, "Picture", wp);
        return root;
    }

    // texts in order: title, then the labels of Restart, Map, Settings, Help
    static GameObject Ingame()
    {
        GameObject root = Host.AddWindow("WindowIngame", out GameObject w, 500, 500);
        WIngame wi = root.AddComponent<WIngame>();
        Host.AddText(w, "Title", "", 0, 1.9f);
        // The labelled buttons step 0.7 units down, from Restart at y 1 to Help at y -1.1.
        Host.AddLabelledButton(w, "Restart", wi.Restart, 0, 1f);
        Host.AddLabelledButton(w, "Map", wi.Map, 0, 0.3f);
        Host.AddLabelledButton(w, "Settings", wi.Settings, 0, -0.4f);
        Host.AddLabelledButton(w, "Help", wi.Help, 0, -1.1f);
        Host.AddButton(w, "Close", wi.Close, 2.1f, 2.1f, 50, 50);
        return root;
    }

    static GameObject Token()
    {
        SpriteRenderer sr = Host.AddSprite(null, "FlyingToken", 0, 0, null);
        // Order 30 draws the token over sprites at lower orders, such as the map hero at 10.
        sr.sortingOrder = 30;
        // The FlyingToken component is handed its renderer directly instead of looking it up.
        sr.gameObject.AddComponent<FlyingToken>().sprite = sr;
        return sr.gameObject;
    }

    static GameObject Particles(string _name)
    {
        GameObject go = Host.AddChild(null, _name);
        // MainModule is a struct whose setters write through to the particle system, so setting
        // duration on this local copy still changes the system.
        ParticleSystem.MainModule main = go.AddComponent<ParticleSystem>().main;
        main.duration = 0.1f;
        go.AddComponent<ParticleSystemRenderer>();
        return go;
    }

    static GameObject Flash()
    {
        SpriteRenderer sr = Host.AddSprite(null, "AnimFlash", 0, 0, Host.Blank("flash", 60, 200));
        sr.gameObject.AddComponent<Animator>();
        return sr.gameObject;
    }
}
