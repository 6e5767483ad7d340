/*
 * Drives whole races through text commands and checks game state, shown UI text, transforms and
 * private fields. Run takes commands such as "click", "wait", "swipe", "tap", "back" and "show",
 * and the tests assert on the text it returns. Most tests call StartRace first, then use
 * PlaceAhead to put an AI car, pickup or zone just ahead of the player so an encounter happens at
 * a known moment. Setting "MyCar1" in PlayerPrefs before a race selects car 1, which has a shield
 * and a stealth bar. SetField writes private fields such as m_remainingOil so a test can jump
 * straight to running out of fuel or to a combo.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

namespace LegendaryKart.Tests
{
    public class RaceTests : GameTest
    {
        /// <summary>
        /// Returns the rearmost AI car, the one with the smallest z. The search runs again on every
        /// read, so two reads can return different cars once cars move; tests that need the same
        /// car twice store it in a local first.
        /// </summary>
        static AIController AI => Object.FindObjectsOfType<AIController>().OrderBy(a => a.transform.position.z).First();

        [Fact]
        public void TheFirstRaceShowsTheTutorialCountsDownAndDressesTheCar()
        {
            // Three Next clicks page through the tutorial: one shows Picture2 in place of
            // Picture1, and two more close the panel and start the countdown at 3.
            var shown = Run("click Start", "click Go", "wait 0.1", "show");
            Assert.Contains("image Picture1", shown);
            shown = Run("click Next", "show");
            Assert.Contains("image Picture2", shown);
            Assert.DoesNotContain("image Picture1", shown);
            Assert.Contains("text Ready: 3", Run("click Next", "click Next", "show"));
            Assert.DoesNotContain("TutorialPanel", Show());
            // The countdown drops by one each second. The state stays Ready when it reaches 0 and
            // becomes Playing within a further 0.2 seconds.
            Assert.Contains("text Ready: 2", Run("wait 1", "show"));
            Assert.Contains("text Ready: 1", Run("wait 1", "show"));
            Assert.Contains("text Ready: 0", Run("wait 1", "show"));
            Assert.Equal(GameState.Ready, GameManager.GameState);
            Run("wait 0.2");
            Assert.Equal(GameState.Playing, GameManager.GameState);
            Assert.True(Player.Find("Facade0").gameObject.activeSelf);
            Assert.False(Player.Find("Shield").gameObject.activeSelf);
            Assert.DoesNotContain("StealthBar", Show());

            var camera = Camera.main.transform;
            float cameraZ = camera.position.z;
            Run("wait 3");
            // After 3 seconds the camera must have moved at least 1 unit forward and still be at
            // least 8 units behind the player.
            Assert.InRange(camera.position.z, cameraZ + 1f, Player.position.z - 8f);

            // Unlocking car 1 and starting again from the lobby swaps in Facade1 and adds the
            // Shield and the StealthBar, none of which car 0 has.
            PlayerPrefs.SetInt("MyCar1", 1);
            Run("click Pause", "click Lobby", "wait 0.1");
            StartRace(car: 1);
            Assert.True(Player.Find("Facade1").gameObject.activeSelf);
            Assert.True(Player.Find("Shield").gameObject.activeSelf);
            Assert.Contains("image StealthBar", Show());
        }

        [Fact]
        public void DrivingBuildsSpeedDrainsFuelAndRefuelsAtTheStation()
        {
            StartRace();
            Run("wait 5");
            float z = Player.position.z, fuel = Find<UnityEngine.UI.Image>("Fuel").fillAmount;
            // After 5 seconds the speed is still rising; 306 is the exact value asserted once 15
            // seconds have passed.
            Assert.InRange(Speed, 100, 306);
            Assert.True(fuel < 1f);
            Assert.True(Find<UnityEngine.UI.Slider>("OilStationDistance").value > 0f);
            // The first road piece may be a RoadA or a RoadB clone. Unity's overloaded == reports
            // it as null once it has been destroyed, and exactly six Road clones must remain.
            var firstRoad = Find<Transform>("Roads").Find("RoadA(Clone)") ?? Find<Transform>("Roads").Find("RoadB(Clone)");

            Run("wait 10");
            Assert.Equal(306f, Speed);
            Assert.True(Player.position.z > 250f && Player.position.z > z);
            Assert.True(firstRoad == null);
            Assert.Equal(6, Object.FindObjectsOfType<Transform>().Count(t => t.name.StartsWith("Road") && t.name.EndsWith("(Clone)")));
            // The oil box is checked at z 550 with precision 0, so the values are compared after
            // rounding.
            Assert.Equal(550f, Find<Transform>("OilBox").position.z, 0);
            fuel = Find<UnityEngine.UI.Image>("Fuel").fillAmount;
            Run("wait 3");
            Assert.True(Find<UnityEngine.UI.Image>("Fuel").fillAmount > fuel);
        }

        [Fact]
        public void SwipesAndTapsChangeOneLaneWithinTheFourAndTiltTheCar()
        {
            // With four lanes between -2.25 and 2.25, the lanes are 1.5 apart. A left swipe
            // reaches -2.25 and a further left tap is absorbed there. Only three of the four
            // rightward inputs that follow can move the car, and it ends at 2.25. The car is
            // tilted during a move and upright again after 0.5 seconds.
            StartRace();
            Run("swipe left");
            Assert.NotEqual(Quaternion.identity, Player.Find("Facade0").rotation);
            Run("wait 0.5");
            Assert.Equal(-2.25f, Player.position.x);
            Assert.Equal(Quaternion.identity, Player.Find("Facade0").rotation);
            Run("tap left", "wait 0.5");
            Assert.Equal(-2.25f, Player.position.x);
            Run("tap right", "swipe right", "wait 0.2", "tap right", "wait 0.5", "tap right", "wait 0.5");
            Assert.Equal(2.25f, Player.position.x);
        }

        [Fact]
        public void ALaneChangeRightBehindAnAICarCountsAnOvertake()
        {
            StartRace();
            // A lane change with an AI car 0.3 ahead counts as an overtake and raises the combo.
            // Two in a row give X2 and a best combo of 2. At 3 units ahead the same move counts
            // for nothing.
            PlaceAhead(AI.transform, 0.3f);
            var shown = Run("swipe right", "wait 0.3", "show");
            Assert.Contains("Combo  X1", shown);
            Assert.True(Player.Find("SprintEffect").gameObject.activeSelf);
            PlaceAhead(AI.transform, 0.3f);
            Assert.Contains("Combo  X2", Run("swipe left", "wait 0.3", "show"));
            Assert.Equal(2, Car.MaxContinuousOverCount);

            PlaceAhead(AI.transform, 3f);
            Assert.DoesNotContain("Combo", Run("swipe right", "wait 0.3"));
        }

        [Fact]
        public void AICarsStartDrivingWhenThePlayerComesNear()
        {
            StartRace();
            // Picks the nearest AI car more than 30 units ahead of the player. It stays parked for
            // 0.5 seconds and has moved by the time the player has driven 6 more seconds.
            var ai = Object.FindObjectsOfType<AIController>().OrderBy(a => a.transform.position.z).First(a => a.transform.position.z > Player.position.z + 30f);
            float z = ai.transform.position.z;
            Run("wait 0.5");
            Assert.Equal(z, ai.transform.position.z);
            Run("wait 6");
            Assert.True(ai.transform.position.z > z);
        }

        [Fact]
        public void HittingAnAICarHalvesTheSpeedVibratesAndKnocksItAside()
        {
            StartRace();
            // Six seconds of driving build up speed. Lining the player up on the AI car's x and
            // placing the car 0.1 ahead forces a hit. The hit must log a vibration, reset a combo
            // of 2 to 0 and cut the speed to about half (within 5). After 0.5 seconds the AI car
            // is off the player's x.
            Run("wait 6");
            var ai = AI;
            Player.position = new Vector3(ai.transform.position.x, 0f, Player.position.z);
            PlaceAhead(ai.transform, 0.1f);
            float speed = Speed;
            SetField(Car, "m_continuousOverCount", 2);
            Assert.Contains("Handheld: the phone vibrated", Run("wait 0.1"));
            Assert.Equal(0, Field<int>(Car, "m_continuousOverCount"));
            Assert.InRange(Speed, speed / 2f - 5f, speed / 2f + 5f);
            Run("wait 0.5");
            Assert.NotEqual(Player.position.x, ai.transform.position.x);

            // An AI car with trackId 4 is set 0.5 to the side of the player and 2.1 ahead. It must
            // keep x 3.75 after 0.6 seconds.
            SetField(ai, "trackId", 4);
            Player.position = new Vector3(3.25f, 0f, Player.position.z);
            ai.transform.position = new Vector3(3.75f, 0f, Player.position.z + 2.1f);
            Run("wait 0.6");
            Assert.Equal(3.75f, ai.transform.position.x);

            // With SHOCK_KEY set to 0, a hit no longer produces the vibration log line.
            PlayerPrefs.SetInt(MyConst.SHOCK_KEY, 0);
            PlaceAhead(AI.transform, 0.1f);
            Assert.DoesNotContain("vibrated", Run("wait 0.1"));
        }

        [Fact]
        public void AShieldTakesOneHit()
        {
            // The first hit on car 1 is absorbed: no vibration, the Shield turns off and the speed
            // keeps rising. The second hit vibrates as normal.
            PlayerPrefs.SetInt("MyCar1", 1);
            StartRace(car: 1);
            Run("wait 6");
            float speed = Speed;
            PlaceAhead(AI.transform, 0.1f);
            Assert.DoesNotContain("vibrated", Run("wait 0.1"));
            Assert.False(Player.Find("Shield").gameObject.activeSelf);
            Assert.True(Speed > speed);
            PlaceAhead(AI.transform, 0.1f);
            Assert.Contains("vibrated", Run("wait 0.1"));
        }

        [Fact]
        public void PickupsAndZones()
        {
            StartRace();
            Run("wait 3");
            // Driving alone fills the SprintBar. Touching the chest destroys it and turns on one
            // of three rewards: Shield, SprintShield or StealthModel0.
            Assert.True(Find<UnityEngine.UI.Image>("SprintBar").fillAmount > 0f);

            var chest = Find<Transform>("Chest");
            PlaceAhead(chest, 0.1f, 0.5f);
            Run("wait 0.1");
            Assert.True(chest == null);
            Assert.True(Player.Find("Shield").gameObject.activeSelf || Player.Find("SprintShield").gameObject.activeSelf
                || Player.Find("StealthModel0").gameObject.activeSelf);

            // A DecelerateArea halves the speed (within 1) and the speed is back to its old value
            // 2 seconds later. An AccelerateArea multiplies it by 1.3 (within 2). Hitting a
            // DecelerateArea while accelerated turns off SprintEffect and resets m_accScale to 1.
            Run("wait 10");
            float speed = Speed;
            PlaceAhead(Find<Transform>("DecelerateArea"), 0.1f, 2f);
            Run("wait 0.1");
            Assert.InRange(Speed, speed / 2f - 1f, speed / 2f + 1f);
            Run("wait 2");
            Assert.Equal(speed, Speed);
            PlaceAhead(Find<Transform>("AccelerateArea"), 0.1f, 2f);
            Run("wait 0.1");
            Assert.InRange(Speed, speed * 1.3f - 2f, speed * 1.3f + 2f);
            PlaceAhead(Find<Transform>("DecelerateArea"), 0.1f, 2f);
            Run("wait 0.1");
            Assert.False(Player.Find("SprintEffect").gameObject.activeSelf);
            Assert.Equal(1f, Field<float>(Car, "m_accScale"));
            Run("wait 2");
            Assert.Equal(speed, Speed);
        }

        [Fact]
        public void AFullBarEnablesItsSkill()
        {
            PlayerPrefs.SetInt("MyCar1", 1);
            StartRace(car: 1);
            // At the start Sprint cannot be clicked. After 60 seconds both skill buttons are
            // listed with no " (disabled)" suffix, which is why each expected string ends in a
            // newline.
            Assert.Contains("no active, interactable button \"Sprint\"", Run("click Sprint"));
            Run("wait 60");
            var shown = Show();
            Assert.Contains("button Sprint\n", shown);
            Assert.Contains("button Stealth\n", shown);

            // Stealth swaps Facade1 for StealthModel1. Driving through an AI car then counts a
            // combo instead of a hit and drains the StealthBar. The facade is back within 6
            // seconds.
            Run("click Stealth", "wait 0.1");
            Assert.True(Player.Find("StealthModel1").gameObject.activeSelf);
            Assert.False(Player.Find("Facade1").gameObject.activeSelf);
            PlaceAhead(AI.transform, 0.1f);
            var passed = Run("wait 0.5", "show");
            Assert.DoesNotContain("vibrated", passed);
            Assert.Contains("Combo  X1", passed);
            Assert.True(Find<UnityEngine.UI.Image>("StealthBar").fillAmount < 1f);
            Run("wait 6");
            Assert.True(Player.Find("Facade1").gameObject.activeSelf);

            // Sprint doubles the speed (within 2) and turns on the SprintShield. A head-on hit
            // then knocks the AI car aside without a vibration and drains the SprintBar. The
            // SprintShield is off after 6 more seconds.
            float speed = Speed;
            Run("click Sprint", "wait 0.1");
            Assert.InRange(Speed, speed * 2f - 2f, speed * 2f + 2f);
            Assert.True(Player.Find("SprintShield").gameObject.activeSelf);
            var ai = AI;
            Player.position = new Vector3(ai.transform.position.x, 0f, Player.position.z);
            PlaceAhead(ai.transform, 0.1f);
            Assert.DoesNotContain("vibrated", Run("wait 0.5"));
            Assert.NotEqual(Player.position.x, ai.transform.position.x);
            Assert.True(Find<UnityEngine.UI.Image>("SprintBar").fillAmount < 1f);
            Player.position = new Vector3(-0.75f, 0f, Player.position.z);
            Run("wait 6");
            Assert.False(Player.Find("SprintShield").gameObject.activeSelf);
        }

        [Fact]
        public void PauseResumeRestartAndBackToTheLobby()
        {
            StartRace();
            // The back command opens the pause panel, where the player's z stays frozen, and
            // pressing it again resumes play. Restart reloads build index 1 with the player at z
            // 0. Going to the lobby after the 3.2-second countdown loads index 0 and shows an
            // interstitial ad.
            Assert.Contains("open PausePanel", Run("back", "show"));
            Assert.Equal(GameState.Pause, GameManager.GameState);
            float z = Player.position.z;
            Run("wait 1");
            Assert.Equal(z, Player.position.z);
            Assert.DoesNotContain("open PausePanel", Run("back", "show"));
            Assert.Equal(GameState.Playing, GameManager.GameState);

            Run("click Pause", "click Resume", "wait 1");
            Assert.True(Player.position.z > z);
            Run("click Pause", "click Restart", "wait 0.1");
            Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
            Assert.Equal(0f, Player.position.z);
            Assert.Contains("currentActivity: showInsertStatic()", Run("wait 3.2", "click Pause", "click Lobby", "wait 0.1"));
            Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        }

        [Fact]
        public void OutOfFuelOffersThreeRevivalsThenShowsTheScore()
        {
            // With the fuel at zero, the revival panel opens with a 5-second timer and an enabled
            // Cost button.
            StartRace();
            Run("wait 2");
            SetField(Car, "m_remainingOil", 0f);
            var shown = Run("wait 0.1", "show");
            Assert.Contains("open RevivalPanel", shown);
            Assert.Contains("text Timer: 5", shown);
            Assert.Contains("button Cost\n", shown);
            Assert.Contains("text Timer: 4", Run("wait 1", "show"));

            // Paying for a revival takes 500 coins. The balance then shows 500, which means the
            // starting balance is the 1000 used in the reward test. Six seconds after resuming,
            // the fuel is above 0.6.
            shown = Run("click Cost", "show");
            Assert.Contains("open PausePanel", shown);
            Assert.Contains("text Coin: 500", shown);
            Assert.DoesNotContain("RevivalPanel", Run("click Resume", "wait 6", "show"));
            Assert.True(Find<UnityEngine.UI.Image>("Fuel").fillAmount > 0.6f);

            SetField(Car, "m_remainingOil", 0f);
            // The second revival plays a video through Free. With 100 coins, fewer than the 500 a
            // revival costs, Cost is disabled. A third revival via Free uses up the offers, so the
            // fourth fuel-out ends the race.
            Assert.Contains("currentActivity: showVideoStatic()", Run("wait 0.1", "click Free"));
            PlayerData.Instance.Coin = 100;
            SetField(Car, "m_remainingOil", 0f);
            Assert.Contains("button Cost (disabled)", Run("click Resume", "wait 0.1", "show"));
            Run("click Free", "click Resume");

            SetField(Car, "m_remainingOil", 0f);
            shown = Run("wait 0.1", "show");
            Assert.Contains("open GameOverPanel", shown);
            // Score is the distance times 4, truncated, plus 200 per step of the best combo, and
            // the reward is the score divided by 123, truncated. For example, a distance of 50.3
            // gives 201, a best combo of 2 gives a score of 601, and the reward is 4.
            int dist = (int)(Car.Distance * 4), score = dist + Car.MaxContinuousOverCount * 200;
            Assert.Contains($"text Score: {score}\n", shown);
            Assert.Contains($"text Distance: {dist}m", shown);
            Assert.Contains($"text Reward: {(int)(score / 123f)}\n", shown);
        }

        [Fact]
        public void TheCountdownEndingGivesUp()
        {
            // If nothing is chosen, the revival offer ends on its own. The game over panel is
            // still absent at 5 seconds and shown by 5.7.
            StartRace();
            SetField(Car, "m_remainingOil", 0f);
            Assert.DoesNotContain("GameOverPanel", Run("wait 5", "show"));
            Assert.Contains("open GameOverPanel", Run("wait 0.7", "show"));
        }

        [Fact]
        public void CollectingTheRewardReturnsToTheLobbyWithTheNewBalance()
        {
            // Twenty seconds of driving make sure the reward from giving up is positive. Get
            // returns to the lobby and adds it to the starting 1000.
            StartRace();
            Run("wait 20");
            SetField(Car, "m_remainingOil", 0f);
            Run("wait 0.1", "click Give up");
            int reward = Field<int>(Object.FindObjectsOfType<PlayManager>().Single(), "m_reward");
            Assert.True(reward > 0);
            Assert.Contains($"text Coin: {1000 + reward}", Run("click Get", "wait 0.1", "show"));

            StartRace();
            SetField(Car, "m_remainingOil", 0f);
            Run("wait 0.1", "click Give up");
            int second = Field<int>(Object.FindObjectsOfType<PlayManager>().Single(), "m_reward");
            // Double plays a video and credits twice the second reward. The new total is also
            // saved under COIN_KEY.
            Assert.Contains("currentActivity: showVideoStatic()", Run("click Double"));
            Assert.Contains($"text Coin: {1000 + reward + 2 * second}", Run("wait 0.1", "show"));
            Assert.Equal(1000 + reward + 2 * second, PlayerPrefs.GetInt(MyConst.COIN_KEY));
        }
    }
}
