// Reads every shipped data file through Config and Loc.
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;
using static Config;

namespace Mosaics.Tests
{
    public class DataTests
    {
        [Fact]
        public void ShippedFilesReadWithEveryId()
        {
            // The readers fill shared statics, and other tests may already have filled them, so
            // they are cleared before reading.
            Points = null; Tasks = null; Decorations = null; Upgrades = null;
            ReadMapConfig();
            ReadDecorConfig();
            ReadUpgradesConfig();
            Assert.Equal(120, Points.Length);
            Assert.Equal(121, Tasks.Length);
            // Exactly six tasks start a comic, numbered 1 to 6 in task order.
            Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, Tasks.Where(_t => _t.comix > 0).Select(_t => _t.comix));
            // A task's background is named from back + 1, e.g. back 2 loads "background_3".
            Assert.All(Tasks.Where(_t => _t.back > 0), _t => Assert.NotNull(Resources.Load<Sprite>("background_" + (_t.back + 1))));
            var decor = Resources.LoadAll<Sprite>("decor").Select(_s => _s.name).ToList();
            Assert.Equal(20, Decorations.Length);
            Assert.All(Decorations, _d => Assert.Contains(Assert.Single(_d).name, decor));
            Assert.Equal("eye hammer area mistakes", string.Join(" ", Upgrades.Take(4).Select(_u => _u.name)));
            Assert.Equal(24, Upgrades.Length);

            for (int n = 1; n <= 120; n++)
            {
                Matrix = null;
                ReadLevelTmx(n);
                // Width * 100 + height, so the allowed sizes are 10x10, 15x10, 15x15 and 20x15
                // (15x10 gives 1510).
                Assert.Contains(Matrix.GetLength(0) * 100 + Matrix.GetLength(1), new[] { 1010, 1510, 1515, 2015 });
                // Every level has at least one empty cell and no negative value.
                Assert.Equal(0, Matrix.Cast<int>().Min());
                Assert.InRange(SceneColors.Count, 3, 6);
            }

            var ids = ("WELCOME PLAYER PROFILE_NAME PROFILE_EXISTS PROFILE_PROFILE PROFILE_CREATE PROFILE_DELETE DELETE_CONFIRM SETTINGS SOUND_VOLUME MUSIC_VOLUME TILE_SETS SYSTEM_CURSORS FULLSCREEN EXPERT_MODE DIFF_DESC_EXPERT DIFF_DESC_NORMAL "
                + "CREDITS DEVELOPER1 PRODUCER PROGRAMMING NAME1 GDESIGN SOUND NAME2 ART NAME10 NAME11 MUSIC NAME20 NAME21 HELP 1/4 LEVEL TRY_AGAIN TITLE_STORY RESTART_INGAME MAP_INGAME CHOOSE_LEVEL_INGAME SETTINGS_INGAME HELP_INGAME "
                + "CONFIRM_RESTART CONFIRM_QUIT GAME_PAUSED GIVE_ME_A_MONEY ITEM_IS COMPLETE_COLOR COMPLETE_LEVEL BONUS_HAMMER BONUS_AREA LEVEL_NOT_AVAILABLE CHOOSE_LEVEL FREE_LOCKED FREE_INFO TASK_0 TASK_1 TASK_2").Split(' ').ToList();
            // Help pages 1 to 4 have 6, 7, 4 and 5 lines, so page 2 ends at HELP_2_7.
            for (int p = 1; p <= 4; p++) ids.AddRange(Enumerable.Range(1, new[] { 6, 7, 4, 5 }[p - 1]).Select(_i => "HELP_" + p + "_" + _i));
            ids.AddRange(Enumerable.Range(1, 120).Select(_i => "RESULT_" + _i).Concat(Enumerable.Range(1, 10).Select(_i => "CATCH" + _i)));
            CultureInfo culture = CultureInfo.CurrentCulture;
            // Under this culture, parsing that depends on the current culture would misread "0.8",
            // so the alpha checked below proves the comic files are culture-independent.
            CultureInfo.CurrentCulture = new CultureInfo("fr-FR");     // a comma for the decimal point
            for (int c = 1; c <= 6; c++)
            {
                Strips = null;
                ReadComixConfig(c);
                Assert.InRange(Strips.Length, 3, 4);
                Assert.Equal(Strips.Length, Animations.Length);
                var sprites = Resources.LoadAll<Sprite>("comics" + c).Select(_s => _s.name).ToList();
                Assert.All(Strips.SelectMany(_s => _s), _o => Assert.Contains(_o.path, sprites));
                var steps = Animations.SelectMany(_a => _a).ToList();
                Assert.Equal("blend move music rotate scale sound", string.Join(" ", steps.Select(_a => _a.type).Distinct().OrderBy(_t => _t)));
                Assert.All(steps.Where(_a => _a.type == "music" || _a.type == "sound"), _a => Assert.NotNull(Resources.Load<AudioClip>(_a.id)));
                ids.Add("AFTER_COMICS_" + c);
                ids.AddRange(Enumerable.Range(1, Strips.Length).Select(_i => "COMICS_" + c + "_" + _i));
            }
            CultureInfo.CurrentCulture = culture;
            // Animations now holds the last comic read, comic 6.
            Assert.Contains(0.8f, Animations.SelectMany(_a => _a).Select(_a => _a.alpha));

            // Cleared so that Loc reads its strings again rather than using what an earlier test
            // left.
            Loc.StringId = null; Loc.StringTxt = null;
            // Joining the ids with empty text means a failure lists every missing id at once.
            Assert.Equal("", string.Join(" ", ids.Where(_id => Loc.GetString(_id) == "")));
        }

        [Fact]
        public void CoinsOnLevelComeEveryFiveOrSixCells()
        {
            // Repeated because the count may differ from run to run; the bounds must hold every
            // time.
            for (int i = 0; i < 20; i++)
            {
                int coins = CounterCoinsOnLevel(1);
                int cells = Matrix.Cast<int>().Count(_v => _v > 0);
                Assert.Equal(0, coins % 10);
                // With 33 filled cells, coins / 10 must lie between 30 / 6 + 1 = 6 and 30 / 5 + 1
                // = 7.
                Assert.InRange(coins / 10, (cells - 3) / 6 + 1, (cells - 3) / 5 + 1);
            }
        }
    }
}
