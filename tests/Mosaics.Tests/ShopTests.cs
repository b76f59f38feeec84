// The shop through the scene as the host builds it, reached from the map, driven by typed commands.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Mosaics.Tests.GameFixture;

namespace Mosaics.Tests
{
    public class ShopTests
    {
        // a saved profile with _coins, _before applied on the main screen, then map → Shop
        static void StartInShop(int _coins, string _name = "Ann", Action _before = null)
        {
            StartWithSave(_name);
            // Without Comixes[1] = 2 the map click would open comic 1 first (see MapTests), so
            // this keeps Map then Shop landing in ScreenShop.
            Reg.Comixes[1] = 2;
            Reg.Coins = new Vector2(_coins, _coins);
            if (_before != null) _before();
            Run("click Map", "wait 2", "click Shop", "wait 2");
        }

        // the upgrade button's mark: tick, plus or none
        static string Mark(string _button)
        {
            // GetComponentInChildren(true) also finds an inactive icon. An active icon's sprite
            // name minus its first five characters gives "tick" or "plus", and an inactive one
            // gives "none".
            GameObject icon = Host.Find(_button).GetComponentInChildren<ExtraIcon>(true).gameObject;
            return icon.activeSelf ? icon.GetComponent<SpriteRenderer>().sprite.name.Substring(5) : "none";
        }

        static string Sprite(string _name) { return Find<SpriteRenderer>(_name).sprite.name; }

        static string Bank { get { return Find<TextMesh>("Bank").text; } }

        static string Text(string _name) { return Find<Text>(_name).text; }

        [Fact]
        public void BonusUpgradesShowMarksAndArtAndUpgradeFromTheBank()
        {
            StartInShop(1000);
            Assert.Equal("plus", Mark("BonusEye"));
            Assert.Equal("00", Sprite("BonusEye"));
            Run("click BonusEye", "wait 1");
            // With 1000 coins the first eye level costs 200 and moves the art from 00 to 03. The
            // 800 left still covers the next level, so the mark stays plus.
            Assert.Equal("200", Text("Price"));
            Assert.Equal("00", Find<Image>("ImageNow").sprite.name);
            Assert.Equal("03", Find<Image>("ImageNext").sprite.name);
            Assert.False(Shown("Comment"));
            Run("click Upgrade", "wait 2");
            Assert.False(Shown("WindowUpgradePopup(Clone)"));
            Assert.Equal(1, Reg.UpBuffs[0]);
            Assert.Equal("800", Bank);
            Assert.Equal("03", Sprite("BonusEye"));
            Assert.Equal("plus", Mark("BonusEye"));

            // The second level costs the remaining 800, leaving bank 0 and art 06, with a tick for
            // the maxed buff. With no coins left, BonusHammer shows no mark.
            Run("click BonusEye", "wait 1", "click Upgrade", "wait 2");
            Assert.Equal(2, Reg.UpBuffs[0]);
            Assert.Equal("0", Bank);
            Assert.Equal("06", Sprite("BonusEye"));
            Assert.Equal("tick", Mark("BonusEye"));
            Assert.Equal("none", Mark("BonusHammer"));

            Run("click BonusEye", "wait 1");
            // A maxed buff's popup shows ITEM_IS with no Upgrade button or next image.
            Assert.Equal(Loc.GetString("ITEM_IS"), Text("Comment"));
            Assert.False(Shown("Upgrade"));
            Assert.False(Shown("ImageNext"));
            Run("click Close", "wait 1", "click BonusHammer", "wait 1");
            // An unaffordable upgrade shows GIVE_ME_A_MONEY, and Run reports the disabled button
            // while UpBuffs[1] stays 0.
            Assert.Equal(Loc.GetString("GIVE_ME_A_MONEY"), Text("Comment"));
            Assert.Equal("Upgrade is disabled\n", Run("click Upgrade", "wait 1"));
            Assert.Equal(0, Reg.UpBuffs[1]);
            Assert.Equal(0, EngineLoop.ExceptionCount);
        }

        [Fact]
        public void DecorationsGoOnTheWallAndTheNextGroupFollows()
        {
            StartInShop(1000);
            Assert.False(Shown("lamp.png"));
            Run("click Decor1", "wait 1");
            // Decor1 costs 100 and puts lamp.png on the wall.
            Assert.Equal("100", Text("Price"));
            Run("click Upgrade", "wait 2");
            Assert.True(Shown("lamp.png"));
            Assert.Equal("tick", Mark("Decor1"));
            Assert.Equal("900", Bank);
            // While decorations 2 and 3 are bought the buttons keep the first group (Decor1 art
            // 00). Buying the fourth switches to the next group, art 12, after 1000 − 300 = 700
            // spent in all.
            Run("click Decor2", "wait 1", "click Upgrade", "wait 2", "click Decor3", "wait 1", "click Upgrade", "wait 2");
            Assert.Equal("00", Sprite("Decor1"));
            Run("click Decor4", "wait 1", "click Upgrade", "wait 2");
            Assert.Equal(new[] { 1, 1, 1, 1, 0 }, Reg.UpDecors.Take(5));
            Assert.Equal("300", Bank);
            Assert.Equal("12", Sprite("Decor1"));
            Assert.Equal("none", Mark("Decor1"));

            // After reopening, the four bought items still show and mirror.png does not.
            Run("click Close", "wait 2", "click Shop", "wait 2");
            Assert.True(new[] { "lamp.png", "plant.png", "clock.png", "picture.png" }.All(Shown));
            Assert.False(Shown("mirror.png"));
            Assert.Equal(0, EngineLoop.ExceptionCount);
        }

        [Fact]
        public void TrophyOpensOnceWithItsCount()
        {
            // Five levels without hints open trophy index 9, the object Trophy10, with the count
            // 5/5. Trophy3 stays dimmed at 5/25.
            StartInShop(0, _before: () => { for (int i = 0; i < 5; i++) Reg.LevelHints[i] = 0; });
            Assert.Equal(1, Reg.UpTrophies[9]);
            Assert.Equal(1f, Find<SpriteRenderer>("Trophy10").color.a);
            Assert.Equal("5/5", Host.Find("Trophy10").GetComponentInChildren<TextMesh>().text);
            Assert.True(Find<SpriteRenderer>("Trophy3").color.a < 1f);
            Assert.Equal("5/25", Host.Find("Trophy3").GetComponentInChildren<TextMesh>().text);

            // Lowering the count to 4/5 does not close the trophy again: UpTrophies[9] stays 1 and
            // the sprite stays fully opaque.
            Reg.LevelHints[0] = -1;
            Run("click Close", "wait 2", "click Shop", "wait 2");
            Assert.Equal(1, Reg.UpTrophies[9]);
            Assert.Equal(1f, Find<SpriteRenderer>("Trophy10").color.a);
            Assert.Equal("4/5", Host.Find("Trophy10").GetComponentInChildren<TextMesh>().text);
            Assert.Equal(0, EngineLoop.ExceptionCount);
        }

        [Theory]
        [InlineData("Cheater", 500, "KeypadPlus", 1500)]
        [InlineData("Cheater", 99000, "KeypadPlus", 99000)]
        [InlineData("Cheater", 500, "KeypadMinus", 0)]
        [InlineData("Ann", 500, "KeypadPlus", 500)]
        public void CheaterChangesTheBankByAThousand(string _name, int _coins, string _key, int _bank)
        {
            // Ctrl+RightShift with a keypad key changes the bank only for Cheater. 500 + 1000
            // gives 1500, 99000 stays 99000, 500 − 1000 shows 0, and Ann's 500 is unchanged.
            StartInShop(_coins, _name);
            Run("key LeftControl RightShift " + _key, "wait 2");
            Assert.Equal(_bank, Reg.Bank);
            Assert.Equal(_bank.ToString(), Bank);
        }

        [Fact]
        public void CloseReturnsToTheMapWhoseShopMarkFollowsWhatIsAffordable()
        {
            // 150 coins can buy something, so the map shows attn_shop. Buying Decor1 for 100
            // leaves 50, and the mark is gone.
            StartInShop(150);
            Run("click Close", "wait 2");
            Assert.True(Shown("attn_shop"));
            Run("click Shop", "wait 2", "click Decor1", "wait 1", "click Upgrade", "wait 2", "click Close", "wait 2");
            Assert.True(Loaded("ScreenMap"));
            Assert.False(Loaded("ScreenShop"));
            Assert.False(Shown("attn_shop"));
            Assert.Equal(0, EngineLoop.ExceptionCount);
        }

        // the group shown is the first with a decoration not bought, or the last when all are
        [Theory]
        [InlineData(12, 9, 2)]
        [InlineData(20, -1, 4)]
        public void CurrentGroupIsTheFirstNotAllBought(int _bought, int _missing, int _group)
        {
            // Decorations come in groups of four, Decor1 to Decor4. With 12 bought and index 9
            // left out, group 9 / 4 = 2 is current; with all 20 bought it is the last, group 4. A
            // group's first art is CachedUpgrades[group * 12].
            StartInShop(0, _before: () => { for (int i = 0; i < _bought; i++) Reg.UpDecors[i] = i == _missing ? 0 : 1; });
            Assert.Equal(Reg.CachedUpgrades[_group * 12].name, Sprite("Decor1"));
        }

        // trophies 0..9: stars 250, no-mistake levels 10/50/20, no-hint levels 25/50/5, decorations 20, bonus levels 8, coins 10000
        [Theory]
        [InlineData(249, 9, 4, 19, 7, 9999, "")]
        [InlineData(250, 10, 5, 20, 8, 10000, "013689")]
        [InlineData(0, 20, 25, 0, 0, 0, "1279")]
        [InlineData(0, 50, 50, 0, 0, 0, "124579")]
        public void TrophyThresholds(int _stars, int _noMistakes, int _noHints, int _decors, int _buffs, int _coins, string _open)
        {
            StartInShop(_coins, _before: () =>
            {
                // Levels get three stars each until the total reaches _stars. 250 gives 83 levels
                // of 3 and 1 star on level 84, while 249 gives 83 levels of 3 and nothing after.
                for (int i = 0; i < 120; i++) Reg.LevelStars[i] = Math.Clamp(_stars - i * 3, 0, 3);
                for (int i = 0; i < _noMistakes; i++) Reg.LevelMists[i] = 0;
                for (int i = 0; i < _noHints; i++) Reg.LevelHints[i] = 0;
                for (int i = 0; i < _decors; i++) Reg.UpDecors[i] = 1;
                // Buffs are raised in turn, so 8 adds two levels to each of the four.
                for (int i = 0; i < _buffs; i++) Reg.UpBuffs[i % 4]++;
            });
            // Indices of opened trophies are joined into a digit string, so "013689" means
            // trophies 0, 1, 3, 6, 8 and 9. The first row, one short of every threshold, opens
            // none.
            Assert.Equal(_open, string.Concat(Enumerable.Range(0, 10).Where(i => Reg.UpTrophies[i] == 1)));
            Assert.Equal(0, EngineLoop.ExceptionCount);
        }
    }
}
