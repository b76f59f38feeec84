// Stands in for the scenes ScreenMap, ScreenComix and ScreenBook and the prefab WindowStory.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Registers three scene builders and one prefab builder. Each scene builder makes a camera and a
/// root carrying its screen component, and adds sprites, labels and sprite buttons whose messages
/// go to that root. It then passes the parts to the component by member name. Map keeps its
/// controls on a separate root, Comix adds a 2D box collider to the screen itself, and Story
/// returns a window root with a WStory component.
/// </summary>
public static class MapScenes
{
    public static void Register()
    {
        EngineLoop.RegisterScene("ScreenMap", Map);
        EngineLoop.RegisterScene("ScreenComix", Comix);
        EngineLoop.RegisterScene("ScreenBook", Book);
        EngineLoop.RegisterPrefab("WindowStory", Story);
    }

    // the map scrolls with the screen's transform (back image, points, hero); the controls stay
    static void Map()
    {
        Camera cam = Host.AddCamera();
        GameObject screen = Host.AddChild(null, "ScreenMap");
        ScreenMap sm = screen.AddComponent<ScreenMap>();
        SpriteRenderer back = Host.AddSprite(screen, "BackMap", 0, 0, null);
        SpriteRenderer hero = Host.AddSprite(screen, "Hero", 0, 0, Host.Blank("hero", 60, 90));
        // Order 10 draws the hero over sprites left at lower orders.
        hero.sortingOrder = 10;
        // Point sends no message of its own; it is handed over as OriginalPoint.
        ButtonMapPoint point = Host.AddSpriteButton<ButtonMapPoint>(screen, "Point", 0, 0, screen, null, null, 5, 60);
        GameObject ui = Host.AddChild(null, "MapControls");
        TextMesh bank = Host.AddChild(ui, "Bank", -5.6f, 3.3f).AddComponent<TextMesh>();
        // Play sends OpenLevelNum with the string "-1" as its argument.
        Host.AddSpriteButton<SpriteButton>(ui, "Play", 6f, -3.1f, screen, "OpenLevelNum", "-1");
        GameObject shop = Host.AddSpriteButton<SpriteButton>(ui, "Shop", -6f, -3.1f, screen, "OpenShop").gameObject;
        // The attention marks sit 0.35 units up and to the right of their buttons' centres as
        // children, so they follow their buttons.
        Host.AddSprite(shop, "attn_shop", 0.35f, 0.35f, Host.Blank("attn", 30, 30));
        GameObject book = Host.AddSpriteButton<SpriteButton>(ui, "Book", -4.9f, -3.1f, screen, "OpenBook").gameObject;
        Host.AddSprite(book, "attn_book", 0.35f, 0.35f, Host.Blank("attn", 30, 30));
        SpriteButton scroll = Host.AddSpriteButton<SpriteButton>(ui, "Scroll", 6.3f, 0, screen, "Scroll", null, 2);
        Host.AddSpriteButton<SpriteButton>(ui, "Close", 6.3f, 3.3f, screen, "Close");
        Host.Set(sm, "BackImage", back);
        Host.Set(sm, "SceneCamera", cam);
        Host.Set(sm, "MusicTracks", new[] { "music_map" });
        Host.Set(sm, "OriginalPoint", point);
        Host.Set(sm, "ScrollButton", scroll);
        Host.Set(sm, "Hero", hero);
        Host.Set(sm, "Bank", bank);
    }

    // a click on the screen (the picture) shows the next strip; the strips' images are clones of Dummy
    static void Comix()
    {
        Camera cam = Host.AddCamera();
        GameObject screen = Host.AddChild(null, "ScreenComix");
        ScreenComix sc = screen.AddComponent<ScreenComix>();
        // The BoxCollider2D gives the screen root itself a 2D collider that can receive hits.
        screen.AddComponent<BoxCollider2D>();
        SpriteRenderer back = Host.AddSprite(screen, "Back", 0, 0, Host.Blank("comix_back", 1366, 768));
        SpriteRenderer dummy = Host.AddSprite(screen, "Dummy", 0, 0, null);
        TextMesh text = Host.AddChild(screen, "StoryText", 0, -3.2f).AddComponent<TextMesh>();
        // Next and Close both send their messages to the screen root, which also receives them as
        // ButtonNext and ButtonClose.
        SpriteButton next = Host.AddSpriteButton<SpriteButton>(screen, "Next", 6f, -3.2f, screen, "Next");
        SpriteButton close = Host.AddSpriteButton<SpriteButton>(screen, "Close", 6.3f, 3.3f, screen, "Close");
        Host.Set(sc, "BackImage", back);
        Host.Set(sc, "SceneCamera", cam);
        Host.Set(sc, "MusicTracks", new[] { "music_comics" });
        Host.Set(sc, "StoryText", text);
        Host.Set(sc, "ButtonNext", next);
        Host.Set(sc, "ButtonClose", close);
        Host.Set(sc, "Dummy", dummy);
    }

    // one page a comic seen: its picture and story, numbered as two pages
    static void Book()
    {
        Camera cam = Host.AddCamera();
        GameObject screen = Host.AddChild(null, "ScreenBook");
        ScreenBook sb = screen.AddComponent<ScreenBook>();
        SpriteRenderer back = Host.AddSprite(screen, "BackMap", 0, 0, null);
        Host.AddSprite(screen, "BookPages", 0, 0, Host.Blank("book", 1200, 700));
        SpriteRenderer image = Host.AddSprite(screen, "StoryImage", -2.8f, 0.3f, null);
        Sprite[] icons = new Sprite[6];
        // Icon names count from 1 but are stored from index 0, so StoryIcons[0] is story1 and
        // StoryIcons[5] is story6.
        for (int i = 0; i < icons.Length; i++) icons[i] = Host.Blank("story" + (i + 1), 400, 400);
        // StoryText is a UI Text, so it is placed under a Canvas; the page numbers are TextMesh
        // objects outside it.
        GameObject canvas = Host.AddUI(screen, "Canvas", 0, 0, 1366, 768);
        canvas.AddComponent<Canvas>();
        Text text = Host.AddText(canvas, "StoryText", "", 2.8f, 0.3f, 450, 450);
        TextMesh numLeft = Host.AddChild(screen, "NumLeft", -2.8f, -3f).AddComponent<TextMesh>();
        TextMesh numRight = Host.AddChild(screen, "NumRight", 2.8f, -3f).AddComponent<TextMesh>();
        // Left and Right sit 2.8 units further out than the page numbers on each side, at x -5.6
        // and 5.6.
        SpriteButton left = Host.AddSpriteButton<SpriteButton>(screen, "Left", -5.6f, -3f, screen, "ShiftLeft");
        SpriteButton right = Host.AddSpriteButton<SpriteButton>(screen, "Right", 5.6f, -3f, screen, "ShiftRight");
        Host.AddSpriteButton<SpriteButton>(screen, "Play", -2.8f, -2.2f, screen, "PlayComics");
        Host.AddSpriteButton<SpriteButton>(screen, "Close", 6.3f, 3.3f, screen, "Close");
        Host.Set(sb, "BackImage", back);
        Host.Set(sb, "SceneCamera", cam);
        Host.Set(sb, "MusicTracks", new[] { "music_book" });
        Host.Set(sb, "StoryImage", image);
        Host.Set(sb, "StoryIcons", icons);
        Host.Set(sb, "StoryText", text);
        Host.Set(sb, "ButtonLeft", left);
        Host.Set(sb, "ButtonRight", right);
        Host.Set(sb, "NumLeft", numLeft);
        Host.Set(sb, "NumRight", numRight);
    }

    // texts in order: title, story; Pic slides in beside the panel
    static GameObject Story()
    {
        // AddWindow returns the root and, through the out parameter, the inner object w that holds
        // the texts and the Close button.
        GameObject root = Host.AddWindow("WindowStory", out GameObject w, 700, 450);
        WStory ws = root.AddComponent<WStory>();
        Host.AddText(w, "Title", "", 0, 1.8f);
        Host.AddText(w, "Text", "", 0, 0.2f, 600, 250);
        Host.AddButton(w, "Close", ws.Close, 0, -1.7f);
        // Pic is added to the root, not to w, at x 9, well beside the 700-wide panel.
        Image pic = Host.AddUI(root, "Pic", 9f, 0, 300, 450).AddComponent<Image>();
        pic.sprite = Host.Blank("story_pic", 300, 450);
        Host.Set(ws, "Pic", pic);
        return root;
    }
}
