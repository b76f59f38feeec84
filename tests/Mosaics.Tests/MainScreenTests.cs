// The main screen's jobs through the scenes and prefabs as the host builds them, driven by typed commands.
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Mosaics.Tests.GameFixture;

namespace Mosaics.Tests
{
    public class MainScreenTests
    {
        /// <summary>
        /// Text of the WelcomePlayer mesh with every &lt;...&gt; markup tag removed, so
        /// "&lt;b&gt;PlayerAnn&lt;/b&gt;!" compares as "PlayerAnn!".
        /// </summary>
        static string Greeting { get { return Regex.Replace(Find<TextMesh>("WelcomePlayer").text, "<[^>]*>", ""); } }

        /// <summary>
        /// True when the save for profile _n is in _dir, named "save" + _n + ".sav", so profile 1
        /// is save1.sav.
        /// </summary>
        static bool Exists(string _dir, int _n) { return File.Exists(Path.Combine(_dir, "save" + _n + ".sav")); }

        static string NameIn(string _dir, int _n)
        {
            // The saver is pointed at _dir first, and the path stays changed after the call, so
            // later Saver.Load calls in the same test read from it too.
            Application.persistentDataPath = _dir;
            return SaveGameFree.Saver.Load<SaveData>("save" + _n).PlayerName;
        }

        // one profile made through the name window at first start
        static string StartWithProfile()
        {
            string dir = Start();
            // At first start the name window is already open, so one Create click with the
            // prefilled name makes profile 0.
            Run("wait 1", "click Create", "wait 1");
            return dir;
        }

        [Fact]
        public void FirstStartAsksTheNameAndTheNextStartGreetsIt()
        {
            string dir = Start();
            Run("wait 1");
            Assert.False(Find<Button>("Cancel").interactable);
            Assert.Equal("Player", Find<InputField>("Editor").text);
            // Typed text is added after the prefilled "Player". Of "Ann*e" only "Ann" is expected
            // to remain, giving PlayerAnn in save0.
            Run("type Ann*e", "click Create", "wait 1");
            Assert.True(Exists(dir, 0));
            Assert.Equal("PlayerAnn", NameIn(dir, 0));
            Assert.False(Shown("WindowEdit(Clone)"));
            Assert.Contains("PlayerAnn!", Greeting);

            // Restarting on the same directory finds save0, so no name window opens and the stored
            // name is greeted at once.
            Start(dir);
            Run("wait 1");
            Assert.False(Shown("WindowEdit(Clone)"));
            Assert.Contains("PlayerAnn!", Greeting);
            Assert.Equal(0, EngineLoop.ExceptionCount);
        }

        [Fact]
        public void ProfilesCreateSelectDeleteAndContinue()
        {
            string dir = StartWithProfile();
            // "Create 2" is the second object named Create, the editor's button whose state
            // follows the typed name (see EditorRefusesEmptyOrTakenNames). The new profile lands
            // in slot 1 and its row gets the chosen sprite.
            Run("click Profiles", "wait 1", "click Create", "wait 1", "type 2", "click Create 2", "wait 1");
            Assert.Equal("Player2", NameIn(dir, 1));
            Assert.Equal("Player2", Host.Find("Profile1").GetComponentInChildren<Text>().text);
            Assert.Equal("profile_chosen", Find<Image>("Profile1").sprite.name);

            Run("click Profile0");
            Assert.Equal("profile_chosen", Find<Image>("Profile0").sprite.name);
            // Deleting the chosen Profile0 while two profiles exist removes save1 and leaves
            // Player2 in save0. The remaining profile moves down one slot and the row Profile1
            // disappears.
            Run("click Delete", "wait 1", "click OK", "wait 1");
            Assert.False(Exists(dir, 1));
            Assert.Equal("Player2", NameIn(dir, 0));
            Assert.False(Shown("Profile1"));

            // A third profile is made but Profile0 is picked before Continue, so the window closes
            // and Player2 is greeted.
            Run("click Create", "wait 1", "type 3", "click Create 2", "wait 1", "click Profile0", "click Continue", "wait 1");
            Assert.False(Shown("WindowProfiles(Clone)"));
            Assert.Contains("Player2!", Greeting);
            Assert.Equal(0, EngineLoop.ExceptionCount);
        }

        [Fact]
        public void SettingsChangeVolumesTilesCursorScreenAndExpertMode()
        {
            string dir = StartWithProfile();
            // "click 1" presses the object named 1, which picks tileset 1. The first fullscreen
            // click switches to windowed, so Reg.Fullscreen and Screen.fullScreen both read false.
            Run("click Settings", "wait 1", "slide SliderSound 0.2", "slide SliderMusic 0.3", "click 1", "click ToggleCursor", "click ToggleFullscreen");
            Assert.Equal(0.2f, Reg.VolumeSound);
            Assert.Equal(0.2f, Reg.AudioSound.volume);
            Assert.Equal(0.3f, Reg.AudioMusic.volume);
            Assert.Equal(1, Reg.Tileset);
            Assert.True(Reg.SystemCursor);
            Assert.False(Reg.Fullscreen);
            Assert.False(Screen.fullScreen);
            // Switching back to fullscreen also sets the screen width to the display's current
            // resolution width.
            Run("click ToggleFullscreen");
            Assert.True(Screen.fullScreen);
            Assert.Equal(Screen.currentResolution.width, Screen.width);

            // Turning expert mode on asks first: after the click the toggle stays off until OK in
            // the confirm window sets ExpertMode and the toggle.
            Run("click ToggleExpert", "wait 1");
            Assert.False(Find<Toggle>("ToggleExpert").isOn);
            Run("click OK", "wait 1");
            Assert.True(Reg.ExpertMode);
            Assert.True(Find<Toggle>("ToggleExpert").isOn);

            Run("click Credits", "wait 1");
            Assert.True(Shown("WindowCredits(Clone)"));
            // Continue closes settings and writes save0, checked below for the tileset, expert
            // mode and music volume chosen above.
            Run("click Close", "wait 1", "click Continue", "wait 1");
            Assert.False(Shown("WindowSettings(Clone)"));
            Application.persistentDataPath = dir;
            SaveData saved = SaveGameFree.Saver.Load<SaveData>("save0");
            Assert.Equal(1, saved.Tileset);
            Assert.True(saved.ExpertMode);
            Assert.Equal(0.3f, saved.VolumeMusic);

            // Window mode is turned off again and saved with Continue before restarting on the
            // same directory.
            Run("click Settings", "wait 1", "click ToggleFullscreen", "click Continue", "wait 1");
            Start(dir);
            Run("wait 1", "click Settings", "wait 1");
            Assert.False(Find<Toggle>("ToggleFullscreen").isOn);    // the window mode survives a restart
            Run("click Continue", "wait 1");
            // No path is set here; the load relies on persistentDataPath still pointing at dir, as
            // assigned above.
            Assert.False(SaveGameFree.Saver.Load<SaveData>("save0").Fullscreen);
            Assert.Equal(0, EngineLoop.ExceptionCount);
        }

        [Fact]
        public void HelpTurnsItsFourPages()
        {
            StartWithProfile();
            Run("click Help", "wait 1");
            // The pager shows "n/4" with Left hidden on page 1 and Right hidden on page 4. Three
            // Right clicks reach page 4, two of them with no wait between.
            Assert.Equal("1/4", Find<Text>("LabelPages").text);
            Assert.False(Shown("Left"));
            Run("click Right", "wait 1", "click Right", "click Right", "wait 1");
            Assert.Equal("4/4", Find<Text>("LabelPages").text);
            Assert.False(Shown("Right"));
            Assert.True(Shown("Page4"));
            Assert.False(Shown("Page1"));
            Run("click Left", "wait 1");
            Assert.Equal("3/4", Find<Text>("LabelPages").text);
            Assert.True(Shown("Right"));
            Run("click Close", "wait 3");
            Assert.False(Shown("WindowHelp(Clone)"));
            Assert.Equal(0, EngineLoop.ExceptionCount);
        }

        [Fact]
        public void ExitAsksThenQuits()
        {
            StartWithProfile();
            // Exit opens a confirm window. Cancel closes it with no quit requested, while OK sets
            // EngineLoop.QuitRequested.
            Run("click Exit", "wait 1", "click Cancel", "wait 1");
            Assert.False(Shown("WindowConfirm(Clone)"));
            Assert.False(EngineLoop.QuitRequested);
            Run("click Exit", "wait 1", "click OK", "wait 1");
            Assert.True(EngineLoop.QuitRequested);
        }

        [Fact]
        public void LosingFocusPausesUntilResumed()
        {
            StartWithProfile();
            // Losing focus twice in a row still yields a single pause window, so no second
            // WindowPause(Clone) match exists.
            Run("focus 0", "focus 0", "wait 0.1");
            Assert.NotNull(Host.Find("WindowPause(Clone)"));
            Assert.Null(Host.Find("WindowPause(Clone)", 2));
            // While paused, time is frozen and the music stops; both come back after Resume.
            Assert.Equal(0, Time.timeScale);
            Assert.False(Reg.AudioMusic.isPlaying);
            Run("focus 1", "click Resume", "wait 0.1");
            Assert.False(Shown("WindowPause(Clone)"));
            Assert.Equal(1, Time.timeScale);
            Assert.True(Reg.AudioMusic.isPlaying);
        }

        [Fact]
        public void MenuMusicPlays()
        {
            StartWithProfile();
            // Run returns the host's text output, and the dump command lists the playing music
            // clip, here music_menu.
            Assert.Contains("music: music_menu", Run("dump"));
        }

        [Fact]
        public void EditorRefusesEmptyOrTakenNames()
        {
            string dir = NewSaveDir();
            WriteSave(dir, 0, 0, "Bob");
            Start(dir);
            Run("wait 1", "click Profiles", "wait 1", "click Create", "wait 1");
            // A bare "type" empties the field. Bob is taken by the save written above, so Create
            // is disabled and the Comment text is shown.
            Run("type", "type Bob");
            Assert.False(Find<Button>("Create", 2).interactable);
            Assert.True(Find<Text>("Comment").enabled);
            Run("type");
            Assert.False(Find<Button>("Create", 2).interactable);
            // "Bo" is free and enables Create again, hiding the comment, so a prefix of a taken
            // name is accepted.
            Run("type Bo");
            Assert.True(Find<Button>("Create", 2).interactable);
            Assert.False(Find<Text>("Comment").enabled);
        }

        [Fact]
        public void SavesCloseTheirGapsAtStart()
        {
            string dir = NewSaveDir();
            // Saves numbered 0, 2 and 4 leave gaps. After start they are read back from slots 0, 1
            // and 2 in the same order, and slot 3 is absent.
            WriteSave(dir, 0, 1, "A");
            WriteSave(dir, 2, 2, "B");
            WriteSave(dir, 4, 3, "C");
            Start(dir);
            Run("wait 1");
            Assert.Equal(new[] { "A", "B", "C" }, new[] { NameIn(dir, 0), NameIn(dir, 1), NameIn(dir, 2) });
            Assert.False(Exists(dir, 3));
            // The greeted profile is C, the last of the three.
            Assert.Contains("C!", Greeting);
        }

        [Fact]
        public void CancelLeavesExpertModeAlone()
        {
            StartWithProfile();
            // Cancel on the expert-mode confirm leaves ExpertMode false, the toggle off and the
            // confirm window closed.
            Run("click Settings", "wait 1", "click ToggleExpert", "wait 1", "click Cancel", "wait 1");
            Assert.False(Reg.ExpertMode);
            Assert.False(Find<Toggle>("ToggleExpert").isOn);
            Assert.False(Shown("WindowConfirm(Clone)"));
        }
    }
}
