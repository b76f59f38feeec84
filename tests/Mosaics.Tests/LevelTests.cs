// A mosaic level through the scene as the host builds it, reached from the map, driven by typed commands.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Mosaics.Tests.GameFixture;

namespace Mosaics.Tests
{
    public class LevelTests
    {
        static ScreenMosaics Screen { get { return Find<ScreenMosaics>("ScreenMosaics"); } }

        // a saved profile whose newest level is _max, _before applied on the map, then a click on level _level
        static void StartLevel(int _level, int _max = 0, string _name = "Ann", Action _before = null)
        {
            StartWithSave(_name);
            Reg.Comixes[1] = 2;
            // LevelMax is at least _level, so the clicked map point is open.
            Reg.LevelMax = Math.Max(_level, _max);
            Run("click Map", "wait 2");
            if (_before != null) _before();
            // Points after the first are clones numbered from 1, so level 3 is "Point(Clone) 2".
            Run(_level == 1 ? "click Point" : "click Point(Clone) " + (_level - 1), "wait 2");
        }

        static T Field<T>(object _obj, string _name)
        {
            // The field is looked up on the object's own type only, so a private field of a base
            // class is not found.
            return (T)_obj.GetType().GetField(_name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(_obj);
        }

        static int Color { get { return Field<int>(Screen, "CurrentColor"); } }

        static Cell CellAt(int _x, int _y) { return Screen.GetComponentsInChildren<Cell>().First(c => c.x == _x && c.y == _y); }

        static string Look(int _x, int _y) { return CellAt(_x, _y).GetComponent<SpriteRenderer>().sprite.name; }

        static int Opened { get { return Screen.GetComponentsInChildren<Cell>().Count(c => c.IsOpened); } }

        static int Mistakes { get { return Screen.GetComponentInChildren<MistakeCounter>().GetMistakeCount(); } }

        static float Alpha(string _buff) { return Find<SpriteButtonBuff>(_buff).GetSprite.color.a; }

        static string Mouse(int _x, int _y)
        {
            // World 0 maps to pixel 683, 384 at 100 pixels a unit; rows go down the screen as y
            // grows. Invariant culture keeps a point as the decimal mark whatever the culture.
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "mouse {0} {1}", 683 + (Reg.CellsOffX + _x * Reg.CellSize) * 100, 384 + (Reg.CellsOffY - _y * Reg.CellSize) * 100);
        }

        // a press on one cell, a drag to the other and a release, as the pointer commands do it
        internal static void Drag(int _x1, int _y1, int _x2, int _y2, int _button = 0)
        {
            // Half a second lets the move's effects finish before the next command.
            Run(Mouse(_x1, _y1), "press " + _button, Mouse(_x2, _y2), "release " + _button, "wait 0.5");
        }

        // the row clues of the current colour: struck or not
        static bool[] RowStrikes(int _row)
        {
            // Only the clues of the current colour are returned, in clue order.
            return Field<Digit[][]>(Screen, "DigitsRows")[_row].Where(d => d.ColorIndex == Color).Select(d => d.IsStriked).ToArray();
        }

        // each colour in turn, each run of it in each row dragged open
        static void Solve()
        {
            // Iterates over a copy, because the list may change as colours finish, and changing a
            // list during foreach throws.
            foreach (int color in Screen.SceneColors.ToList())
                for (int y = 0; y < Reg.Matrix_Y; y++)
                    for (int x = 0; x < Reg.Matrix_X; x++)
                        if (Reg.Matrix[x, y] == color && (x == 0 || Reg.Matrix[x - 1, y] != color))
                        {
                            int end = x;
                            while (end + 1 < Reg.Matrix_X && Reg.Matrix[end + 1, y] == color) end++;
                            Drag(x, y, end, y);
                        }
        }

        [Fact]
        public void PlayLevelOneToTheSummaryAndBackToTheMap()
        {
            StartLevel(1);
            // The help window takes the drag, so no cell opens.
            Drag(1, 4, 8, 4);   // under the help window that the level opens
            Assert.Equal(0, Opened);
            Run("click Close", "wait 1");
            Assert.Equal(100, Screen.GetComponentsInChildren<Cell>().Length);
            Assert.Equal(new[] { 3, 6, 7 }, Screen.GetComponentsInChildren<ColorButton>().Select(b => b.ColorIndex));
            Assert.Equal(3, Color);
            // Row 4 shows one clue, 8, for the run at x 1 to 8.
            Assert.Equal(new[] { "digit_8" }, Field<Digit[][]>(Screen, "DigitsRows")[4].Where(d => d.gameObject.activeSelf).Select(d => d.GetSpriteName()));
            Run(Mouse(2, 5), "wait 0.1");
            Vector3 marker = Host.Find("Marker6").transform.position;
            Assert.Equal(Reg.CellsOffX + 0.6f, marker.x, 3);
            Assert.Equal(Reg.CellsOffY - 2.2f, marker.y, 3);

            Drag(1, 4, 8, 4);
            // The drag from x 1 to 8 opens all eight cells.
            Assert.Equal(8, Opened);
            Assert.Equal(new[] { true }, RowStrikes(4));
            Drag(1, 5, 8, 5);
            Drag(1, 6, 8, 6);
            // Rows 4 to 6 finish colour 3, so play moves on to colour 6, and the glow moves to the
            // second button.
            Assert.Equal(6, Color);
            Assert.Equal("ColorButton2", Host.Find("Glow").transform.parent.name);
            Solve();
            Run("wait 9");
            WSummary summary = Find<WSummary>("WindowSummary(Clone)");
            // Minus one for the "Stars" holder.
            Assert.Equal(3, summary.GetComponentsInChildren<Image>().Count(i => i.name.StartsWith("Star")) - 1);
            Assert.Equal(Loc.GetString("RESULT_1"), Find<Text>("Title").text);
            int coins = int.Parse(Find<TextMesh>("Coins").text);
            Assert.True(coins > 0);
            // The bank starts at 0, so it equals the coins shown.
            Assert.Equal(coins, Reg.Bank);

            Run("click Close", "wait 4");
            Assert.True(Loaded("ScreenMap"));
            Assert.False(Loaded("ScreenMosaics"));
            Assert.Equal(2, Reg.LevelMax);
            // Level 1 was won with three stars.
            Assert.Equal(3, Find<ButtonMapPoint>("Point").NumPack);
            Assert.Equal(0, EngineLoop.ExceptionCount);
        }

        [Fact]
        public void OnePastTheMistakeMarksShowsTryAgainWithNoProgress()
        {
            StartLevel(3, _before: () => Reg.UpBuffs[3] = 1);
            // Five mistake marks, after subtracting one renderer that is not a mark.
            Assert.Equal(5, Screen.GetComponentInChildren<MistakeCounter>().GetComponentsInChildren<SpriteRenderer>().Length - 1);
            // Four wrong cells by the right button give four mistakes, still within the marks.
            Drag(0, 5, 3, 5, 1);
            Assert.Equal(4, Mistakes);
            Assert.False(Shown("WindowSummary(Clone)"));
            // Two more wrong cells go past the five marks and lose the level.
            Drag(6, 5, 7, 5, 1);
            Run("wait 1");
            Assert.Equal(Loc.GetString("TRY_AGAIN"), Find<Text>("Task2").text);
            Assert.False(Shown("Star1"));
            Run("click Close", "wait 4");
            Assert.True(Loaded("ScreenMap"));
            // A loss leaves LevelMax, the stars and the bank unchanged.
            Assert.Equal(3, Reg.LevelMax);
            Assert.Equal(0, Reg.LevelStars[2]);
            Assert.Equal(0, Reg.Bank);
            Assert.Equal(0, EngineLoop.ExceptionCount);
        }

        [Fact]
        public void CellsEarnCoinsAndTokensAndBonusesOpenCellsAndRefill()
        {
            StartLevel(3, _before: () => Reg.BuffsCooldowns[1] = 2);
            Run("click Eye");
            // The Eye button dims while used and opens one cell after two seconds, then recovers.
            Assert.True(Alpha("Eye") < 0.3f);
            Run("wait 2");
            Assert.Equal(1, Opened);
            Drag(0, 5, 3, 5);
            Drag(0, 6, 1, 6);
            Drag(8, 6, 9, 6);
            // Coins come as cells open: these 8 cells earn 10.
            Assert.Equal("10", Find<TextMesh>("Coins").text);
            Run("wait 2");
            Assert.True(Alpha("Eye") > 0.3f);

            Run("click Hammer", "wait 0.5");
            Assert.Equal(Loc.GetString("BONUS_HAMMER"), Host.Find("Popup").GetComponentInChildren<TextMesh>().text);
            // The popup rises from 3.3 to about 4.4 once the hammer is used.
            Assert.Equal(3.3f, Host.Find("Popup").transform.position.y, 2);
            Run(Mouse(6, 5), "press 0", "release 0", "wait 1");
            Assert.True(CellAt(6, 5).IsOpened);
            Assert.Equal(4.4f, Host.Find("Popup").transform.position.y, 1);
            Assert.True(Alpha("Hammer") < 1);
            Run("wait 2");
            Assert.Equal(1f, Alpha("Hammer"));
            Assert.Equal(0, Mistakes);
            Assert.Equal(0, EngineLoop.ExceptionCount);
        }

        [Fact]
        public void IngameMenuRestartsChangesTilesHelpsAndGoesToTheMap()
        {
            StartLevel(3);
            Drag(0, 5, 3, 5);
            Drag(4, 5, 5, 5);
            Run("click Eye", "wait 2");
            Run("click Menu", "wait 1", "click Restart", "wait 1");
            Assert.Equal(Loc.GetString("CONFIRM_RESTART"), Find<WConfirm>("WindowConfirm(Clone)").Text);
            Run("click OK", "wait 2");
            Assert.Equal(0, Opened);
            Assert.Equal(0, Mistakes);
            Assert.Equal("0", Find<TextMesh>("Coins").text);
            Assert.Equal(1f, Alpha("Eye"));
            // Restart resets cells, mistakes, coins and Eye; "00" is the closed look.
            Assert.Equal("00", Look(4, 5));

            Sprite closed = CellAt(0, 5).GetComponent<SpriteRenderer>().sprite;
            Run("click Menu", "wait 1", "click Settings", "wait 1", "click 1", "click Continue", "wait 1");
            Assert.Equal(1, Reg.Tileset);
            Assert.NotSame(closed, CellAt(0, 5).GetComponent<SpriteRenderer>().sprite);
            // After a tileset change, closed cells use imagesCells[0] of the new set.
            Assert.Same(Screen.imagesCells[0], CellAt(0, 5).GetComponent<SpriteRenderer>().sprite);
            Run("click Help", "wait 1");
            Assert.True(Shown("WindowHelp(Clone)"));
            // Leaving for the map asks for confirmation; OK goes on to the map.
            Run("click Map", "wait 1", "click OK", "wait 4");
            Assert.True(Loaded("ScreenMap"));
            Assert.False(Loaded("ScreenMosaics"));
            Assert.Equal(0, EngineLoop.ExceptionCount);
        }

        [Theory]
        [InlineData(2, "2/4")]
        [InlineData(3, null)]
        public void FirstLevelsPlayedAsNewestOpenHelpAtTheirPage(int _level, string _page)
        {
            StartLevel(_level);
            if (_page != null) Assert.Equal(_page, Find<Text>("LabelPages").text);
            Assert.Equal(_page != null, Shown("WindowHelp(Clone)"));
        }

        [Fact]
        public void CheaterTurnsMistakesOffAndWinsWithThreeStars()
        {
            StartLevel(3, _name: "Cheater");
            // The "Cheater" profile takes these keys; F11 turns mistakes off and, pressed again
            // with the right-hand keys, back on.
            Run("key LeftControl LeftShift F11", "wait 0.5");
            Assert.Equal("Cheat Mode On", Host.Find("FlyingMessage(Clone)").GetComponentInChildren<TextMesh>().text);
            Drag(0, 5, 3, 5, 1);
            Assert.Equal(0, Mistakes);
            Run("key RightControl RightShift F11", "wait 3");
            Drag(0, 6, 0, 6, 1);
            Assert.Equal(1, Mistakes);
            Run("key LeftControl LeftShift F12", "wait 8");
            Assert.Equal(3, Reg.LevelStars[2]);
            // A three-star cheat win adds 500 to the bank.
            Assert.Equal(500, Reg.Bank);
            Assert.Equal(3, Find<WSummary>("WindowSummary(Clone)").GetComponentsInChildren<Image>().Count(i => i.name.StartsWith("Star")) - 1);
            Assert.Equal(0, EngineLoop.ExceptionCount);
        }

        [Fact]
        public void CluesCountTheRunsOfEachColourFromTheEnd()
        {
            StartLevel(3);
            Digit[][] rows = Field<Digit[][]>(Screen, "DigitsRows"), cols = Field<Digit[][]>(Screen, "DigitsCols");
            // Each digit is its colour index and run length, e.g. "10:digit_2" is a run of two
            // cells of colour 10.
            Assert.Equal(new[] { "2:digit_4", "10:digit_2", "2:digit_4" }, rows[5].Select(d => d.ColorIndex + ":" + d.GetSpriteName()));
            Assert.Equal(new[] { "15:digit_3", "10:digit_2", "2:digit_2" }, cols[4].Select(d => d.ColorIndex + ":" + d.GetSpriteName()));
            // A row with no filled cell gets no clue.
            Assert.Empty(rows[0]);
        }

        [Fact]
        public void ButtonsAndColourDecideOpeningMarkingAndMistakes()
        {
            StartLevel(3);
            Assert.Equal(2, Color);
            Drag(4, 5, 5, 5);
            // With the left button, cells not of the current colour (2) take the "17" look and
            // each counts a mistake.
            Assert.Equal(new[] { "17", "17" }, new[] { Look(4, 5), Look(5, 5) });
            Assert.Equal(2, Mistakes);
            Drag(3, 6, 2, 6, 1);
            // With the right button, cells not of the current colour take the "16" look with no
            // mistake.
            Assert.Equal(new[] { "16", "16" }, new[] { Look(3, 6), Look(2, 6) });
            Assert.Equal(2, Mistakes);
            Drag(0, 6, 0, 6, 1);
            // A right-button drag on a cell of the current colour opens it but still counts a
            // mistake.
            Assert.True(CellAt(0, 6).IsOpened);
            Assert.Equal(3, Mistakes);
            // MouseSwitch swaps the buttons, so the left button now marks.
            Run("click MouseSwitch");
            Drag(4, 6, 4, 6);
            Assert.Equal("16", Look(4, 6));
            Assert.Equal(3, Mistakes);
            Assert.Equal(0, EngineLoop.ExceptionCount);
        }

        [Theory]
        [InlineData(false, new[] { false, true })]
        [InlineData(true, new[] { false, false })]
        public void RunsAreStruckAndFinishedLinesMarkedEmpty(bool _expert, bool[] _half)
        {
            StartLevel(3, _before: () => Reg.ExpertMode = _expert);
            // Expert mode starts with the Eye dimmed.
            Assert.Equal(_expert, Alpha("Eye") < 0.3f);
            Drag(0, 5, 3, 5);
            // In expert mode no run is struck until the row's colour is finished.
            Assert.Equal(_half, RowStrikes(5));
            Assert.Equal("00", Look(4, 5));
            Drag(6, 5, 9, 5);
            Assert.Equal(new[] { true, true }, RowStrikes(5));
            // A finished row gives its remaining closed cell the "16" look.
            Assert.Equal("16", Look(4, 5));
            Assert.Equal(0, EngineLoop.ExceptionCount);
        }

        [Theory]
        [InlineData(1, 2)]
        [InlineData(3, 1)]
        public void StarsFollowTheMistakesAndTheNewestLevelOpensTheNext(int _mistakes, int _stars)
        {
            StartLevel(4);
            // One mistake leaves two stars, and three leave one.
            for (int i = 0; i < _mistakes; i++) Screen.AddMistake();
            Solve();
            Run("wait 9");
            Assert.Equal(_stars, Reg.LevelStars[3]);
            Assert.Equal(_stars, Find<WSummary>("WindowSummary(Clone)").GetComponentsInChildren<Image>().Count(i => i.name.StartsWith("Star")) - 1);
            Run("click Close", "wait 1");
            // Winning the newest level, 4, opens level 5.
            Assert.Equal(5, Reg.LevelMax);
        }

        [Fact]
        public void OlderLevelLeavesTheNewestLevel()
        {
            StartLevel(3, 5, "Cheater");
            Run("key LeftControl LeftShift F12", "wait 8", "click Close", "wait 2");
            // Winning an older level keeps LevelMax at 5.
            Assert.Equal(5, Reg.LevelMax);
            Assert.Equal(500, Reg.Bank);
            Assert.Equal(3, Reg.LevelStars[2]);
            Assert.True(Loaded("ScreenMap"));
        }

        [Fact]
        public void HammerAndAreaAtTheBoardsCornersStayOnTheBoard()
        {
            StartLevel(3, _before: () => Reg.UpBuffs = new[] { 0, 2, 2, 0 });
            Run("click Hammer", Mouse(0, 9), "press 0", "release 0", "wait 1");
            Assert.True(CellAt(0, 9).IsOpened);
            Run("click Area", Mouse(9, 9), "press 0", "release 0", "wait 1");
            Assert.True(CellAt(9, 9).IsOpened);
            // The area at the corner (9,9) opens it and marks (8,9) with "16", with no mistake.
            Assert.Equal("16", Look(8, 9));
            Assert.Equal(0, Mistakes);
            Assert.Equal(0, EngineLoop.ExceptionCount);
        }
    }
}
