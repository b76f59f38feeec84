// Free play through the scene as the host builds it, reached from the main screen, driven by typed commands.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Mosaics.Tests.GameFixture;

namespace Mosaics.Tests
{
    public class FreeTests
    {
        // a saved profile that passed the levels before _levelMax, with free-play counts _free (none: first visit), then Free clicked
        static void StartInFree(int _levelMax, string _name = "Ann", int[] _free = null)
        {
            StartWithSave(_name);
            // Set after the save is loaded, so they override what the profile holds.
            Reg.LevelMax = _levelMax;
            Reg.FreeLevels = _free;
            Run("click Free", "wait 1");
        }

        /// <summary>
        /// Frames after the first are clones numbered from 1, so level 4 is "Frame(Clone) 3".
        /// </summary>
        static string Frame(int _level) { return _level == 1 ? "Frame" : "Frame(Clone) " + (_level - 1); }

        static SpriteButtonFrame FrameOf(int _level) { return _level == 1 ? Find<SpriteButtonFrame>("Frame") : Find<SpriteButtonFrame>("Frame(Clone)", _level - 1); }

        static string Info { get { return Host.Find("WindowInfo(Clone)").GetComponentInChildren<Text>().text; } }

        static string Page { get { return Find<TextMesh>("Pages").text; } }

        [Fact]
        public void FirstVisitInformsAndTenPagesTurn()
        {
            StartInFree(1);
            Assert.Equal(Loc.GetString("FREE_INFO"), Info);
            // All 120 levels get a frame, spread over the ten pages that Page counts.
            Assert.Equal(120, Find<ScreenFree>("ScreenFree").GetComponentsInChildren<SpriteButtonFrame>().Length);
            Assert.Equal("1/10", Page);
            // The first page has no Left button, and the last page has no Right button.
            Assert.False(Shown("Left"));
            Run("click OK", "wait 1");
            // Nine clicks turn page 1 to page 10.
            for (int i = 0; i < 9; i++) Run("click Right");
            Run("wait 1");
            Assert.Equal("10/10", Page);
            Assert.False(Shown("Right"));
            // Each page moves the group 13.66 units left, so page 10 sits at -122.94, checked to
            // two decimals.
            Assert.Equal(-9 * 13.66f, Host.Find("ScrollGroup").transform.position.x, 2);
            Run("click Left", "wait 1");
            Assert.Equal("9/10", Page);
            Assert.True(Shown("Right") && Shown("Left"));
            Assert.Equal(0, EngineLoop.ExceptionCount);
        }

        [Fact]
        public void LockedLevelSaysSoAndPassedOnePlaysInFreeMode()
        {
            // A non-null array stands for a profile that has visited before, so no info window
            // opens.
            StartInFree(4, _free: new int[120]);
            Run("click " + Frame(4), "wait 1");
            Assert.Equal(Loc.GetString("FREE_LOCKED"), Info);
            // Level 3 is below LevelMax 4, so it is open.
            Run("click OK", "wait 1", "click " + Frame(3), "wait 2");
            Assert.True(Loaded("ScreenMosaics"));
            Assert.False(Loaded("ScreenFree"));
            Assert.True(Reg.IsFree);
            Assert.Equal(3, Reg.LevelToLoad);
            Assert.Equal(0, EngineLoop.ExceptionCount);
        }

        [Fact]
        public void FreeWinsCountCompletionsAndShowTheirStarsAndALossTriesAgain()
        {
            StartInFree(13, "Cheater", new int[120]);
            Reg.Coins = new Vector2(300, 300);
            for (int k = 1; k <= 3; k++)
            {
                // Ctrl+Shift+F12 on the "Cheater" profile wins the level at once.
                Run("click " + Frame(3), "wait 2", "key LeftControl LeftShift F12", "wait 8");
                // "Stars" is the holder of the stars, so it is not counted.
                Assert.Equal(3, Host.Find("WindowSummary(Clone)").GetComponentsInChildren<Image>().Count(i => i.name.StartsWith("Star") && i.name != "Stars"));
                Run("click Close", "wait 3");
                Assert.True(Loaded("ScreenFree"));
                Assert.Equal("1/10", Page);
                // Only the first completion shows tick_new; later ones show tick.
                Assert.Equal(k == 1 ? "tick_new" : "tick", FrameOf(3).Tick.sprite.name);
                Assert.True(FrameOf(3).Tick.gameObject.activeSelf);
                Assert.Equal(k + 1, Reg.FreeLevels[2]);    // a new tick is shown once
            }
            // Level 1 was never completed in free play, so it has no tick.
            Assert.False(FrameOf(1).Tick.gameObject.activeSelf);
            Run("click " + Frame(3), "wait 2");
            // Right-button drags on these cells give enough mistakes to lose.
            LevelTests.Drag(0, 5, 3, 5, 1);
            LevelTests.Drag(6, 5, 7, 5, 1);
            Run("wait 1");
            Assert.Equal(Loc.GetString("TRY_AGAIN"), Find<Text>("Task2").text);
            Assert.False(Shown("Star1"));
            // A loss leaves the count of level 3 (index 2) at the four from the wins.
            Assert.Equal(4, Reg.FreeLevels[2]);
            Assert.Equal(13, Reg.LevelMax);
            Assert.Equal(0, Reg.LevelStars[2]);
            // Three free wins and a loss leave the bank at the 300 set above.
            Assert.Equal(300, Reg.Bank);
            Assert.Equal(0, EngineLoop.ExceptionCount);
        }

        [Fact]
        public void CloseReturnsToTheMainScreenAndTheInfoComesOnce()
        {
            StartInFree(1);
            Run("click OK", "wait 1", "click Close", "wait 2");
            Assert.True(Loaded("ScreenMain"));
            Assert.False(Loaded("ScreenFree"));
            Run("click Free", "wait 2");
            // Only the first visit shows the info window; OK on it ends the first visit.
            Assert.False(Shown("WindowInfo(Clone)"));
            Assert.Equal(0, EngineLoop.ExceptionCount);
        }

        // a level is open once the map has passed it (it is below LevelMax)
        [Fact]
        public void LevelsFromLevelMaxOnAreLocked()
        {
            StartInFree(13, _free: new int[120]);
            // The lock is shown exactly for levels 13 and up.
            for (int level = 1; level <= 120; level++) Assert.Equal(level >= 13, FrameOf(level).Lock.gameObject.activeSelf);
        }
    }
}
