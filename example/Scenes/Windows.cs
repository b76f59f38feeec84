// Stands in for the window prefabs of the main screen: WindowEdit, WindowProfiles, WindowSettings, WindowHelp, WindowConfirm, WindowInfo, WindowCredits, WindowPause.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Registers eight window prefab builders, each returning a fresh root with its window component.
/// Six of them use Host.AddWindow and place their parts in the inner object w, while Help and Pause
/// build full-screen UI roots themselves. Most buttons call the component's methods directly. The
/// five profile buttons and the editor's change call instead send a named message to the root.
/// </summary>
public static class Windows
{
    public static void Register()
    {
        EngineLoop.RegisterPrefab("WindowEdit", Edit);
        EngineLoop.RegisterPrefab("WindowProfiles", Profiles);
        EngineLoop.RegisterPrefab("WindowSettings", Settings);
        EngineLoop.RegisterPrefab("WindowHelp", Help);
        EngineLoop.RegisterPrefab("WindowConfirm", Confirm);
        EngineLoop.RegisterPrefab("WindowInfo", Info);
        EngineLoop.RegisterPrefab("WindowCredits", Credits);
        EngineLoop.RegisterPrefab("WindowPause", Pause);
    }

    // texts in order: title, comment, the editor's placeholder; buttons: Create, Cancel
    static GameObject Edit()
    {
        GameObject root = Host.AddWindow("WindowEdit", out GameObject w);
        WEdit we = root.AddComponent<WEdit>();
        Host.AddText(w, "Title", "", 0, 1.5f);
        Text comment = Host.AddText(w, "Comment", "", 0, -0.6f);
        // The editor sits between the title at y 1.5 and the comment at y -0.6.
        InputField editor = Host.AddInput(w, "Editor", 0, 0.4f);
        // The call object made on the editor fires on every change of the text and targets root's
        // OnEditorUpdate.
        editor.onValueChanged.AddListener(Host.AddCall(editor.gameObject, root, "OnEditorUpdate").Call);
        Host.AddButton(w, "Create", we.SetPlayerName, -1.5f, -1.6f);
        Host.AddButton(w, "Cancel", we.Close, 1.5f, -1.6f);
        Host.Set(we, "Editor", editor);
        Host.Set(we, "Comment", comment);
        return root;
    }

    // buttons in order: Create, Delete, Profile0..4, Continue; texts: title, the labels of Create and Delete, the names
    static GameObject Profiles()
    {
        GameObject root = Host.AddWindow("WindowProfiles", out GameObject w, 700, 600);
        WProfiles wp = root.AddComponent<WProfiles>();
        Host.AddText(w, "Title", "", 0, 2.5f);
        Host.AddLabelledButton(w, "Create", wp.ProfileCreate, -1.5f, -2.2f);
        Host.AddLabelledButton(w, "Delete", wp.ProfileDelete, 1.5f, -2.2f);
        for (int i = 0; i < 5; i++)
        {
            // Each profile button sends ProfileSelect to the root with its slot index as a string,
            // "0" to "4". Rows step 0.55 down from y 1.7, so Profile4 sits at y -0.5.
            Button pb = Host.AddButton(w, "Profile" + i, root, "ProfileSelect", i.ToString(), 0, 1.7f - i * 0.55f);
            pb.GetComponent<RectTransform>().sizeDelta = new Vector2(400, 50);
            pb.spriteState = new SpriteState { disabledSprite = Host.Blank("profile"), highlightedSprite = Host.Blank("profile_chosen") };
            Host.AddText(pb.gameObject, "Text", "", 0, 0, 400, 50);
        }
        Host.AddButton(w, "Continue", wp.Continue, 0, -2.9f);
        return root;
    }

    // texts in order: title, the labels of sound, music, tile sets, cursor, fullscreen, expert, credits
    static GameObject Settings()
    {
        GameObject root = Host.AddWindow("WindowSettings", out GameObject w, 800, 650);
        WSettings ws = root.AddComponent<WSettings>();
        Host.AddText(w, "Title", "", 0, 2.8f);
        Host.AddText(w, "SoundLabel", "", -2, 2.1f, 300);
        Slider sound = Host.AddSlider(w, "SliderSound", ws.SetSoundVolume, 1.5f, 2.1f);
        Host.AddText(w, "MusicLabel", "", -2, 1.5f, 300);
        Slider music = Host.AddSlider(w, "SliderMusic", ws.SetMusicVolume, 1.5f, 1.5f);
        Host.AddText(w, "TilesLabel", "", -2, 0.9f, 300);
        GameObject tiles = Host.AddUI(w, "Tiles", 1.5f, 0.9f, 300, 60);
        ToggleGroup tg = tiles.AddComponent<ToggleGroup>();
        // The three tile toggles, named 1 to 3, share one ToggleGroup, so only one can be on at a
        // time. (i - 2) places them at x -1, 0 and 1.
        for (int i = 1; i <= 3; i++) Host.AddToggle(tiles, i.ToString(), ws.SetTile, (i - 2) * 1f, 0, tg).GetComponent<Image>().sprite = Host.Blank("tiles" + i);
        Toggle cursor = Host.AddToggle(w, "ToggleCursor", ws.SetCursor, -3, 0.2f);
        Host.AddText(cursor.gameObject, "Label", "", 2.5f, 0);
        Toggle fullscreen = Host.AddToggle(w, "ToggleFullscreen", ws.SetFullscreen, -3, -0.4f);
        Host.AddText(fullscreen.gameObject, "Label", "", 2.5f, 0);
        // Expert gets no change handler, unlike cursor and fullscreen; WSettings receives only the
        // toggle itself.
        Toggle expert = Host.AddToggle(w, "ToggleExpert", null, -3, -1f);
        Host.AddText(expert.gameObject, "Label", "", 2.5f, 0);
        Host.AddLabelledButton(w, "Credits", ws.OpenCredits, -1.5f, -2.5f);
        Host.AddButton(w, "Continue", ws.Continue, 1.5f, -2.5f);
        Host.Set(ws, "SliderSound", sound);
        Host.Set(ws, "SliderMusic", music);
        Host.Set(ws, "ToggleCursor", cursor);
        Host.Set(ws, "ToggleFullscreen", fullscreen);
        Host.Set(ws, "ToggleExpert", expert);
        return root;
    }

    // canvases in order: the root, the pages' tweener, the four pages; texts: title, page label, the pages' texts;
    // the UI (title, page label, arrows, close) in a band along the top, which a level's help moves 5 units down
    static GameObject Help()
    {
        GameObject root = Host.AddUI(null, "WindowHelp", 0, 0, 1366, 768);
        root.AddComponent<Canvas>();
        root.AddComponent<CanvasGroup>();
        root.AddComponent<Image>().sprite = Host.Blank("help_back", 1366, 768);
        WHelp wh = root.AddComponent<WHelp>();
        // A Button on the root makes a click on the backdrop, outside the inner buttons, close the
        // help just as Close does.
        root.AddComponent<Button>().onClick.AddListener(wh.Close);
        GameObject ui = Host.AddChild(root, "UI");
        Host.AddText(ui, "Title", "", 0, 3.4f);
        Text pages = Host.AddText(ui, "LabelPages", "", 0, 3f, 100);
        Button left = Host.AddButton(ui, "Left", wh.ShiftLeft, -5.5f, 3.2f, 60);
        Button right = Host.AddButton(ui, "Right", wh.ShiftRight, 5.5f, 3.2f, 60);
        Host.AddButton(ui, "Close", wh.Close, 6.2f, 3.3f, 60);
        GameObject tweener = Host.AddUI(root, "Pages", 0, 0, 1366, 768);
        tweener.AddComponent<Canvas>();
        // The four pages hold 6, 7, 4 and 5 texts. Each text steps 0.9 down from y 2.4, so page
        // 2's seventh text sits at y -3.
        int[] counts = { 6, 7, 4, 5 };
        for (int p = 0; p < counts.Length; p++)
        {
            GameObject page = Host.AddUI(tweener, "Page" + (p + 1), 0, 0, 1200, 600);
            page.AddComponent<Canvas>();
            for (int i = 0; i < counts[p]; i++) Host.AddText(page, "Text" + (i + 1), "", 0, 2.4f - i * 0.9f, 1000, 80);
        }
        Host.Set(wh, "ButtonLeft", left);
        Host.Set(wh, "ButtonRight", right);
        Host.Set(wh, "LabelPages", pages);
        Host.Set(wh, "UI", ui);
        return root;
    }

    // the first text is the question
    static GameObject Confirm()
    {
        GameObject root = Host.AddWindow("WindowConfirm", out GameObject w, 600, 350);
        WConfirm wc = root.AddComponent<WConfirm>();
        Host.AddText(w, "Text", "", 0, 0.5f, 500, 150);
        Host.AddButton(w, "OK", wc.OK, -1.3f, -1.1f);
        Host.AddButton(w, "Cancel", wc.Cancel, 1.3f, -1.1f);
        return root;
    }

    static GameObject Info()
    {
        GameObject root = Host.AddWindow("WindowInfo", out GameObject w, 600, 350);
        WInfo wi = root.AddComponent<WInfo>();
        Host.AddText(w, "Text", "", 0, 0.5f, 500, 150);
        // Info's single OK button calls Close.
        Host.AddButton(w, "OK", wi.Close, 0, -1.1f);
        return root;
    }

    // fourteen texts: title, then roles and names
    static GameObject Credits()
    {
        GameObject root = Host.AddWindow("WindowCredits", out GameObject w, 800, 700);
        WCredits wc = root.AddComponent<WCredits>();
        // Fourteen rows step 0.4 down from y 3, ending at y -2.2, above Close at -2.8.
        for (int i = 0; i < 14; i++) Host.AddText(w, "Text" + (i + 1), "", 0, 3 - i * 0.4f);
        Host.AddButton(w, "Close", wc.Close, 0, -2.8f);
        return root;
    }

    static GameObject Pause()
    {
        GameObject root = Host.AddUI(null, "WindowPause", 0, 0, 1366, 768);
        root.AddComponent<Canvas>();
        // The pause root is a full-screen black fill at half alpha, and Resume calls the
        // component's Close.
        root.AddComponent<Image>().color = new Color(0, 0, 0, 0.5f);
        WPause wp = root.AddComponent<WPause>();
        Host.AddText(root, "Text", "", 0, 0.5f);
        Host.AddButton(root, "Resume", wp.Close, 0, -0.8f);
        return root;
    }
}
