// The map, comics and story book through the scenes as the host builds them, driven by typed commands.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Mosaics.Tests.GameFixture;

namespace Mosaics.Tests
{
    public class MapTests
    {
        // a saved profile on the main screen (comic 1 and its story seen unless _fresh), _before applied, then Map clicked
        static void StartOnMap(string _name = "Ann", bool _fresh = false, Action _before = null, string _wait = "wait 2")
        {
            StartWithSave(_name);
            if (!_fresh) Reg.Comixes[1] = 2;
            if (_before != null) _before();
            Run("click Map", _wait);
        }

        /// <summary>
        /// Level 1 is the object named Point and later levels are its clones indexed from 1, so
        /// level 5 becomes "click Point(Clone) 4". Point below uses the same numbering.
        /// </summary>
        static string ClickLevel(int _level) { return _level == 1 ? "click Point" : "click Point(Clone) " + (_level - 1); }

        static ButtonMapPoint Point(int _level) { return _level == 1 ? Find<ButtonMapPoint>("Point") : Find<ButtonMapPoint>("Point(Clone)", _level - 1); }

        static string Says(string _name, int _n = 1) { return Find<TextMesh>(_name, _n).text; }

        [Fact]
        public void FirstVisitPlaysComicOneThenMapThenStoryAndCloseSaves()
        {
            // Comixes[1] goes from 0 to 1 when comic 1 plays and to 2 once its story window has
            // shown. On a fresh profile the Map click loads ScreenComix first.
            StartOnMap(_fresh: true);
            Assert.True(Loaded("ScreenComix"));
            Assert.Equal(1, Reg.Comixes[1]);
            Run("click Close", "wait 3");
            Assert.True(Loaded("ScreenMap"));
            Assert.False(Loaded("ScreenComix"));
            // The story text sits in the window's second Text component.
            Assert.Equal(Loc.GetString("AFTER_COMICS_1"), Find<WStory>("WindowStory(Clone)").GetComponentsInChildren<Text>()[1].text);
            Assert.Equal(2, Reg.Comixes[1]);
            Assert.True(Shown("attn_book"));
            // The map holds 120 points, and on a fresh profile level 1 has NumPack 4.
            Assert.Equal(120, Find<ScreenMap>("ScreenMap").GetComponentsInChildren<ButtonMapPoint>().Length);
            Assert.Equal(4, Point(1).NumPack);

            // "Close 2" closes the story window over the map. The map's own Close then returns to
            // ScreenMain, and save0 keeps Comixes[1] = 2.
            Run("click Close 2", "wait 1", "click Close", "wait 2");
            Assert.True(Loaded("ScreenMain"));
            Assert.False(Loaded("ScreenMap"));
            Assert.Equal(2, SaveGameFree.Saver.Load<SaveData>("save0").Comixes[1]);
            Assert.Equal(0, EngineLoop.ExceptionCount);
        }

        [Fact]
        public void MapShowsStarsWalksTheHeroToTheNewLevelAndCountsTheBank()
        {
            // LevelStars is indexed from 0, so entries 0 and 1 belong to levels 1 and 2, while
            // LevelMax 3 opens level 3.
            StartOnMap(_before: () =>
            {
                Reg.LevelMax = 3;
                Reg.LevelStars[0] = 3;
                Reg.LevelStars[1] = 2;
                Reg.Coins = new Vector2(150, 0);
            }, _wait: "wait 0.7");
            // After 0.7 s the bank is still counting toward 150, so it shows a value from 1 to
            // 149.
            Assert.InRange(int.Parse(Says("Bank")), 1, 149);
            Run("wait 2");
            // NumPack reads 3, 2, 4, 0: the stars of levels 1 and 2, 4 for the newest open level
            // 3, and 0 for level 4 beyond it.
            Assert.Equal(new[] { 3, 2, 4, 0 }, Enumerable.Range(1, 4).Select(l => Point(l).NumPack));
            // The hero has walked to level 3's point, and LevelCurrent follows it.
            Assert.Equal(Point(3).transform.position, Find<SpriteRenderer>("Hero").transform.position);
            Assert.Equal(3, Reg.LevelCurrent);
            Assert.Equal("150", Says("Bank"));
            Assert.Equal(0, EngineLoop.ExceptionCount);
        }

        [Fact]
        public void ScrollMovesBetweenHalvesAndStartsOnTheUpperPastLevelSixty()
        {
            StartOnMap(_before: () => Reg.LevelMax = 61);
            Transform map = Find<ScreenMap>("ScreenMap").transform;
            // With LevelMax 61 the map opens on its upper half at y = −3.84. Scroll moves it to
            // +3.84 and clears ScrollUp.
            Assert.Equal(-3.84f, map.position.y, 2);
            Assert.True(Reg.ScrollUp);
            Run("click Scroll", "wait 1");
            Assert.Equal(3.84f, map.position.y, 2);
            Assert.False(Reg.ScrollUp);
            Assert.Equal(0, EngineLoop.ExceptionCount);
        }

        [Fact]
        public void LaterLevelIsRefusedAndPlayOpensTheNewestLevel()
        {
            StartOnMap(_before: () => Reg.LevelMax = 2);
            // Ctrl+Shift as Ann unlocks nothing: level 5, beyond LevelMax 2, gets the
            // LEVEL_NOT_AVAILABLE info and LevelToLoad stays 1.
            Run("key LeftControl LeftShift", ClickLevel(5), "wait 1");
            Assert.Equal(Loc.GetString("LEVEL_NOT_AVAILABLE"), Find<WInfo>("WindowInfo(Clone)").Text);
            Assert.Equal(1, Reg.LevelToLoad);
            // Play opens the newest level, LevelMax 2.
            Run("click OK", "wait 1", "click Play", "wait 2");
            Assert.True(Loaded("ScreenMosaics"));
            Assert.Equal(2, Reg.LevelToLoad);
        }

        [Fact]
        public void ComicStripsFollowOnNextOrAClickAndCloseReturnsToTheCaller()
        {
            StartOnMap(_fresh: true);
            // Strip 1 shows COMICS_1_1 with the comic music, hero1 at UnityX(223) and item1
            // rotated 15°.
            Assert.Equal(Loc.GetString("COMICS_1_1"), Says("StoryText"));
            Assert.Equal("music_comics", Reg.AudioMusic.clip.name);
            Assert.Equal(Reg.UnityX(223), Find<SpriteRenderer>("hero1").transform.position.x, 2);
            Assert.Equal(15f, Find<SpriteRenderer>("item1").transform.eulerAngles.z, 1);
            Run("click Next", "wait 2");
            Assert.Equal(Loc.GetString("COMICS_1_2"), Says("StoryText"));
            Assert.Equal(1.3f, Find<SpriteRenderer>("item2").transform.localScale.x, 2);
            Assert.Equal("snd_token", Reg.AudioSound.clip.name);
            Vector3 next = Host.Find("Next").transform.position;
            // A click on ScreenComix advances like Next. On the last strip Next is hidden and
            // Close takes its position.
            Run("click ScreenComix", "wait 2");
            Assert.Equal(Loc.GetString("COMICS_1_3"), Says("StoryText"));
            Assert.Equal(0.8f, Find<SpriteRenderer>("back3").color.a, 2);
            Assert.False(Shown("Next"));
            Assert.Equal(next, Host.Find("Close").transform.position);
            // Clicking past the last strip stays on strip 3.
            Run("click ScreenComix", "wait 2");
            Assert.Equal(Loc.GetString("COMICS_1_3"), Says("StoryText"));
            // Close returns to the screen the comic was opened from, here ScreenMap.
            Run("click Close", "wait 2");
            Assert.True(Loaded("ScreenMap"));
            Assert.Equal(0, EngineLoop.ExceptionCount);
        }

        [Fact]
        public void BookTurnsPagesOfComicsSeenReplaysOneAndClosesToTheMap()
        {
            StartOnMap(_before: () => Reg.Comixes[2] = 2);
            Run("click Book", "wait 2");
            // With comics 1 and 2 seen the book has two spreads: pages 1–2 with AFTER_COMICS_1,
            // then 3–4 with story2 and no Right arrow.
            Assert.Equal("1 2", Says("NumLeft") + " " + Says("NumRight"));
            Assert.False(Shown("Left"));
            Assert.Equal(Loc.GetString("AFTER_COMICS_1"), Find<Text>("StoryText").text);
            Run("click Right");
            Assert.Equal("3 4", Says("NumLeft") + " " + Says("NumRight"));
            Assert.False(Shown("Right"));
            Assert.True(Shown("Left"));
            Assert.Equal("story2", Find<SpriteRenderer>("StoryImage").sprite.name);
            // Play replays comic 2, and its Close returns to the book still on page 3, not to the
            // map.
            Run("click Play", "wait 2");
            Assert.True(Loaded("ScreenComix"));
            Assert.Equal(Loc.GetString("COMICS_2_1"), Says("StoryText"));
            Run("click Close", "wait 2");
            Assert.True(Loaded("ScreenBook"));
            Assert.Equal("3", Says("NumLeft"));
            Run("click Close", "wait 2");
            Assert.True(Loaded("ScreenMap"));
            Assert.False(Loaded("ScreenBook"));
            Assert.Equal(0, EngineLoop.ExceptionCount);
        }

        [Fact]
        public void CheaterWithCtrlShiftOpensAnyLevel()
        {
            StartOnMap("Cheater");
            // The name Cheater makes the same Ctrl+Shift click open level 50 and raise LevelMax to
            // it.
            Run("key LeftControl LeftShift", ClickLevel(50), "wait 2");
            Assert.True(Loaded("ScreenMosaics"));
            Assert.Equal(50, Reg.LevelToLoad);
            Assert.Equal(50, Reg.LevelMax);
        }

        [Fact]
        public void ComicPlaysOnceOnTheMapThenItsStoryOnce()
        {
            // Drives Reg directly. With LevelMax 25 a request for the map is turned into comic 2,
            // recording ComixCurrent 2 and ComixAfter ScreenMap, while the shop request passes
            // through unchanged.
            Start();
            Run("wait 1");
            Reg.LevelMax = 25;
            Assert.Equal("ScreenShop", Reg.IsComixNext("ScreenShop"));
            Assert.Equal("ScreenComix", Reg.IsComixNext("ScreenMap"));
            Assert.Equal(2, Reg.ComixCurrent);
            Assert.Equal("ScreenMap", Reg.ComixAfter);
            // The second map request returns the map. IsStoryNext then hands out AFTER_COMICS_2
            // once, setting Comixes[2] to 2, and returns null after.
            Assert.Equal("ScreenMap", Reg.IsComixNext("ScreenMap"));
            Assert.Equal(Loc.GetString("AFTER_COMICS_2"), Reg.IsStoryNext());
            Assert.Equal(2, Reg.Comixes[2]);
            Assert.Null(Reg.IsStoryNext());
            // Raising LevelMax to 26 brings no new comic.
            Reg.LevelMax = 26;
            Assert.Equal("ScreenMap", Reg.IsComixNext("ScreenMap"));
        }

        [Theory]
        [InlineData(0, false, false)]
        [InlineData(150, false, true)]
        [InlineData(99999, true, false)]
        public void ShopMarkShowsWhileAnUpgradeIsAffordable(int _coins, bool _allOwned, bool _mark)
        {
            // 0 coins shows no shop mark and 150 shows one. 99999 shows none when every buff is at
            // 2 and all 20 decorations are owned. attn_book stays hidden because comic 1's story
            // is marked seen.
            StartOnMap(_before: () =>
            {
                Reg.Coins = new Vector2(_coins, _coins);
                if (_allOwned)
                {
                    Reg.UpBuffs = new[] { 2, 2, 2, 2 };
                    Reg.UpDecors = Enumerable.Repeat(1, 20).ToArray();
                }
            });
            Assert.Equal(_mark, Shown("attn_shop"));
            Assert.False(Shown("attn_book"));
        }
    }
}
