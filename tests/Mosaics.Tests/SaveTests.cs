/*
 * Checks a profile's round trip through Reg. With no save in a new temporary directory,
 * GetCurrentPlayerData returns false. Progress is then saved to slot 0, wiped by a new SaveData,
 * and restored field by field.
 */
using System.IO;
using UnityEngine;
using Xunit;

namespace Mosaics.Tests
{
    public class SaveTests
    {
        [Fact]
        public void SavedProgressIsRestoredAsTheCurrentProfile()
        {
            Application.persistentDataPath = Directory.CreateTempSubdirectory("mosaics").FullName;
            Reg.PlayerName = "Cheater";     // a name set before, with no profile saved
            Assert.False(Reg.GetCurrentPlayerData());

            Reg.PlayerNum = 0;
            Reg.PlayerData = new SaveData(3, "Anna");
            Reg.LevelMax = 7;
            Reg.Coins = new Vector2(120, 80);
            Reg.LevelStars[5] = 2;
            Reg.UpBuffs[1] = 3;
            Reg.Tileset = 1;
            Reg.SaveGame();

            new SaveData();            // a fresh profile resets the game's state
            Reg.PlayerName = null;
            Assert.Equal(1, Reg.LevelMax);

            Assert.True(Reg.GetCurrentPlayerData());
            Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "save0.sav")));
            Assert.Equal("Anna", Reg.PlayerName);
            Assert.Equal(7, Reg.LevelMax);
            Assert.Equal(new Vector2(120, 80), Reg.Coins);
            Assert.Equal(2, Reg.LevelStars[5]);
            Assert.Equal(3, Reg.UpBuffs[1]);
            Assert.Equal(1, Reg.Tileset);
        }
    }
}
