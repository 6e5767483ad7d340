/*
 * Drives the lobby through the example's text commands. Each test starts on its own empty
 * PlayerPrefs file, where the first Show reads 1000 coins. It clicks buttons by name, waits, and
 * asserts on the printed screen, the SDK calls, the audio sources and the saved keys. Restart
 * quits and starts again on the same file, so the tests also check what carries over to the next
 * run. Where a test writes PlayerPrefs directly, it does so just before Restart, so the new run
 * reads the changed values.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

namespace LegendaryKart.Tests
{
    public class LobbyTests : GameTest
    {
        [Fact]
        public void OpeningTheGameShowsCoinsAsksForTheBannerHidesTheSplashAndPlaysMusic()
        {
            Assert.Contains("text Coin: 1000", Show());
            // The banner request is printed while a run starts, so it is looked for in Restart's
            // output rather than in that of the game that is already running.
            Assert.Contains("currentActivity: showBannerStatic()", Restart());
            Assert.DoesNotContain("HideSplash", Run("wait 0.4"));
            // Taken together with the line above, this places the splash hiding between 0.4 and
            // 0.6 seconds of waiting after the restart.
            Assert.Contains("currentActivity: HideSplash()", Run("wait 0.2"));
            Assert.True(Object.FindObjectsOfType<AudioSource>()[0].isPlaying);
            Assert.Contains("button More", Show());

            // With the lucky count set to 0, the More button is gone once the lobby opens again.
            PlayerPrefs.SetInt(MyConst.LUCKY_KEY, 0);
            Restart();
            Assert.DoesNotContain("button More", Show());
        }

        [Fact]
        public void BrowsingCyclesThroughTheCarsWithTheirStatsSkillAndPrice()
        {
            var shown = Run("click Start", "show");
            Assert.Contains("open SelectPanel", shown);
            Assert.DoesNotContain("open MainPanel", shown);
            Assert.Contains("text Skill: 无", shown);
            Assert.Contains("image Speed: 0.67", shown);
            Assert.DoesNotContain("text Price", shown);
            // The trailing line break proves that Upgrade is listed without "(disabled)" for the
            // unlocked first car, which has no Price text.
            Assert.Contains("button Upgrade\n", shown);

            shown = Run("click Right", "show");
            Assert.Contains("text Price: 800", shown);
            Assert.Contains("text Skill: 护盾", shown);
            // The second car is locked at 800 coins, so its Upgrade button is disabled.
            Assert.Contains("button Upgrade (disabled)", shown);
            Assert.Contains("text Price: 1500", Run("click Right", "show"));
            Assert.DoesNotContain("text Price", Run("click Right", "show"));
            Assert.Contains("text Price: 1500", Run("click Left", "show"));

            // With level 10 stored for the first car, its Upgrade button is disabled after the
            // restart.
            PlayerPrefs.SetInt("MyCar0", 10);
            Restart();
            Assert.Contains("button Upgrade (disabled)", Run("click Start", "show"));
        }

        [Fact]
        public void UnlockingSpendsTheCoinsOnlyWhenThereAreEnoughAndPersists()
        {
            var shown = Run("click Start", "click Right", "click Car", "show");
            Assert.Contains("open UnlockDialog", shown);
            Assert.Contains("text TxtCost: 800", shown);
            shown = Run("click OK", "show");
            // 1000 - 800 = 200 coins remain, and the car now shows no price.
            Assert.Contains("text Coin: 200", shown);
            Assert.DoesNotContain("text Price", shown);
            Assert.DoesNotContain("open UnlockDialog", Run("click Car", "show"));

            // The third car's 1500 is more than the 200 left, so the tip appears, the coins stay
            // at 200 and MyCar2 stays 0.
            shown = Run("click Right", "click Car", "click OK", "show");
            Assert.Contains("text Tips: 金币不足", shown);
            Assert.Contains("text Coin: 200", shown);
            Assert.Equal(0, PlayerPrefs.GetInt("MyCar2"));

            Restart();
            Assert.Contains("text Coin: 200", Show());
            // The unlock is kept as 1 in MyCar1, and the spent coins also carry over to the next
            // run.
            Assert.Equal(1, PlayerPrefs.GetInt("MyCar1"));
        }

        [Fact]
        public void UpgradingSpendsTheGrowingCostAndRaisesTheStats()
        {
            // At level 1 the upgrade costs 200. Paying it stores level 2 and raises the speed bar
            // from 0.67 to 0.68.
            var shown = Run("click Start", "click Upgrade", "show");
            Assert.Contains("open UpgradeDialog", shown);
            Assert.Contains("text TxtCost: 200", shown);
            shown = Run("click OK", "show");
            Assert.Contains("text Coin: 800", shown);
            Assert.Contains("image Speed: 0.68", shown);
            Assert.Equal(2, PlayerPrefs.GetInt("MyCar0"));
            Assert.Contains("text TxtCost: 250", Run("click Upgrade", "show"));

            // The next costs are 250 and 300, so 800 - 250 - 300 = 250 coins remain. The following
            // cost of 350 is more than that, so the level stays at 4.
            shown = Run("click OK", "click Upgrade", "click OK", "click Upgrade", "show");
            Assert.Contains("text Coin: 250", shown);
            Assert.Contains("text TxtCost: 350", shown);
            Assert.Contains("text Tips: 金币不足", Run("click OK", "show"));
            Assert.Equal(4, PlayerPrefs.GetInt("MyCar0"));
        }

        [Fact]
        public void GoStartsARaceOnlyWithAnUnlockedCar()
        {
            // A locked car gets the tip and leaves the lobby at build index 0.
            Assert.Contains("text Tips: 车辆未解锁 点击车辆解锁", Run("click Start", "click Right", "click Go", "show"));
            Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);

            // Go with the unlocked first car loads the Game scene and records car 0 as selected.
            Run("click Left", "click Go");
            Assert.Equal("Game", SceneManager.GetActiveScene().name);
            Assert.Equal(0, PlayerData.Instance.SelectCarID);
        }

        [Fact]
        public void SettingsSwitchSaveAndApplyAcrossARestart()
        {
            var sources = Object.FindObjectsOfType<AudioSource>();
            Assert.Contains("text On: Music on", Run("click Setting", "show"));
            var shown = Run("click Music", "click Sound", "click Shock", "show");
            Assert.Contains("text Off: Music off", shown);
            Assert.Contains("text Off: Sound off", shown);
            Assert.Contains("text Off: Shock off", shown);
            // Turning Music and Sound off mutes both sources, and all three switches carry over to
            // the next run.
            Assert.Equal(0f, sources[0].volume);
            Assert.Equal(0f, sources[1].volume);

            Restart();
            sources = Object.FindObjectsOfType<AudioSource>();
            Assert.Equal(0f, sources[0].volume);
            Assert.Equal(0f, sources[1].volume);
            Assert.Contains("text Off: Shock off", Run("click Setting", "show"));
            // Turning Music back on restores volume 1 on the first source.
            Assert.Contains("text On: Music on", Run("click Music", "show"));
            Assert.Equal(1f, sources[0].volume);
        }

        [Fact]
        public void DailyBonusGivesCoinsThreeTimesADay()
        {
            Assert.Contains("open LuckyDialog", Run("click More", "show"));
            var got = Run("click Get", "show");
            Assert.Contains("currentActivity: showVideoStatic()", got);
            // Each Get asks for a video and adds 300 coins: 1000 + 300 = 1300 after the first, and
            // 1300 + 2 × 300 = 1900 after the third, after which More disappears.
            Assert.Contains("text Coin: 1300", got);
            Assert.DoesNotContain("open LuckyDialog", got);
            Assert.Contains("button More", got);

            var shown = Run("click More", "click Get", "click More", "click Get", "show");
            Assert.Contains("text Coin: 1900", shown);
            Assert.DoesNotContain("button More", shown);

            // An earlier stored TodayDate makes the next start count as a new day, which gives
            // back three bonuses and the More button.
            PlayerPrefs.SetString("TodayDate", "2000-1-1");
            Restart();
            Assert.Contains("button More", Show());
            Assert.Equal(3, PlayerData.Instance.LuckyCount);
        }

        [Fact]
        public void BackClosesTheDialogThenTheSelectPanelThenGoesToTheSdk()
        {
            // Back closes the topmost layer first: the upgrade dialog, then the select panel. On
            // the main panel it passes on to the SDK's onPressBack.
            var shown = Run("click Start", "click Upgrade", "back", "show");
            Assert.DoesNotContain("open UpgradeDialog", shown);
            Assert.Contains("open SelectPanel", shown);
            Assert.Contains("open MainPanel", Run("back", "show"));
            Assert.Contains("currentActivity: onPressBack()", Run("back"));
        }
    }
}
