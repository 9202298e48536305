/*
 * Checks that SaveManager loads defaults on wake and writes SaveInt and SaveString to PlayerPrefs
 * at once, while SetInt stays in memory until Save. It also checks that Engine.Reset keeps
 * PlayerPrefs, so a new instance reads the values back.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
    public class SaveManagerTests : GameTest
    {
        /// <summary>
        /// Adding the component to a new object runs its wake-up load, so each call returns a
        /// manager freshly read from PlayerPrefs.
        /// </summary>
        private static SaveManager Wake()
        {
            GameObject saver = new GameObject("Saver");
            return saver.AddComponent<SaveManager>();
        }

        [Fact]
        public void ProgressSurvivesARestart()
        {
            SaveManager first = Wake();
            Assert.Equal(5, first.m_intsData[SaveData.LivesAmount]);
            Assert.Equal(1, first.m_intsData[SaveData.NextLevel]);
            Assert.Equal(-1, first.m_intsData[SaveData.NextDialogue]);
            Assert.Equal("Player", first.m_stringsData[SaveData.PlayerName]);

            first.SaveInt(SaveData.CoinsAmount, 120);
            first.SaveString(SaveData.PlayerName, "Mia");
            // SetInt changes only the in-memory value, with nothing written to PlayerPrefs.
            first.SetInt(SaveData.ConesAmount, 3);
            Assert.Equal(120, PlayerPrefs.GetInt("CoinsAmount"));
            Assert.False(PlayerPrefs.HasKey("ConesAmount"));

            Engine.Reset();
            SaveManager second = Wake();
            Assert.Equal(120, second.m_intsData[SaveData.CoinsAmount]);
            Assert.Equal("Mia", second.m_stringsData[SaveData.PlayerName]);
            // The unsaved 3 is lost by the reset and reads 0.
            Assert.Equal(0, second.m_intsData[SaveData.ConesAmount]);

            second.SetInt(SaveData.ConesAmount, 3);
            second.SetInt(SaveData.CurrLetter, 1);
            // Save writes both values set through SetInt.
            second.Save();
            Engine.Reset();
            SaveManager third = Wake();
            Assert.Equal(3, third.m_intsData[SaveData.ConesAmount]);
            Assert.Equal(1, third.m_intsData[SaveData.CurrLetter]);
        }
    }
}
