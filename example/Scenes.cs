using System;
using System.Linq;
using System.Reflection;
using DG.Tweening;
using LegendaryKart;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Example
{
    /// <summary>The two scenes that the game loads by name. Each holds only what the scripts look up or the
    /// buttons call; fields are set through the serialized fields, as the engine sets them from a scene.</summary>
    public static class Scenes
    {
        public static readonly float[] Lanes = { -2.25f, -0.75f, 0.75f, 2.25f };

        public static void Lobby()
        {
            var audio = Node("AudioManager");
            Add<SDK_Manager>(Node("SDK_Manager"));
            Add<AudioManager>(audio, "bgSource", audio.AddComponent<AudioSource>(), "sdSource", audio.AddComponent<AudioSource>());
            Add<PlayerData>(Node("PlayerData"), "m_initCoin", 1000, "carAttrs", new[]
            {
                Car(price: 0, speed: 30f, accelerate: 3f, overRange: 0.5f, oil: 60f, sprint: 5f, stealth: 0f, shield: 0, upCost: 200),
                Car(price: 800, speed: 34f, accelerate: 3.4f, overRange: 0.6f, oil: 65f, sprint: 6f, stealth: 6f, shield: 1, upCost: 300),
                Car(price: 1500, speed: 38f, accelerate: 3.8f, overRange: 0.66f, oil: 70f, sprint: 8f, stealth: 8f, shield: 0, upCost: 400),
            });
            Add<HideSlaphForAndroid>(Node("HideSlaphForAndroid"));
            Add<ADManager>(Node("ADManager"), "IsAutoManageBanner", true);

            var lobby = Add<LobbyManager>(Node("LobbyManager"));
            var canvas = Node("Canvas");
            var main = Node("MainPanel", canvas);
            Btn("Start", main, lobby.OnGameStart);
            Btn("Setting", main, lobby.OnSetting);
            var more = Btn("More", main, lobby.OnMore);

            var select = Node("SelectPanel", canvas, active: false);
            Btn("Left", select, () => lobby.OnArrow(-1));
            Btn("Right", select, () => lobby.OnArrow(1));
            Btn("Car", select, lobby.OnSelectCar);
            var upgrade = Btn("Upgrade", select, lobby.OnUpgradeDialog);
            Btn("Go", select, lobby.OnInGame);
            Btn("Back", select, lobby.OnBack);

            var lucky = Node("LuckyDialog", canvas, active: false);
            Btn("Get", lucky, lobby.OnGetLucky);
            Btn("Close", lucky, lobby.CloseDialog);
            var setting = Node("SettingDialog", canvas, active: false);
            Btn("Close", setting, lobby.CloseDialog);

            Set(lobby, "mainPanel", main, "selectPanel", select, "luckyDialog", lucky, "settingDialog", setting,
                "upgradeDialog", CostDialog("UpgradeDialog", canvas, lobby.OnUpgrade, lobby.CloseDialog),
                "unlockDialog", CostDialog("UnlockDialog", canvas, lobby.OnUnlock, lobby.CloseDialog),
                "musicSwitch", Switch("Music", setting, lobby.OnSwitchMusic),
                "soundSwitch", Switch("Sound", setting, lobby.OnSwitchSound),
                "shockSwitch", Switch("Shock", setting, lobby.OnSwitchShock),
                "carModels", Enumerable.Range(0, 3).Select(i => Node("CarModel" + i, active: false)).ToArray(),
                "speedVal", Bar("Speed", select), "accelerateVal", Bar("Accelerate", select), "sprintVal", Bar("Sprint", select),
                "overRangeVal", Bar("OverRange", select), "stealthVal", Bar("Stealth", select),
                "priceText", Label("Price", Node("PriceTag", select)), "skillNameText", Label("Skill", select),
                "btnUpgrade", upgrade, "camAxisAnim", Add<DOTweenAnimation>(Node("CamAxis")),
                "tipsText", Label("Tips", Node("TipsHolder", canvas), active: false), "coinText", Label("Coin", canvas),
                "goBtnMore", more.gameObject,
                "clickClip", new AudioClip("click"), "upgradeClip", new AudioClip("upgrade"), "coinClip", new AudioClip("coin"));
        }

        public static void Race()
        {
            Add<GameManager>(Node("GameManager"));
            var camera = Node("Main Camera", tag: "MainCamera");
            camera.AddComponent<Camera>();
            var follow = Add<CamFollow>(camera);
            var start = Node("StartPoint");
            var canvas = Node("Canvas");
            Add<TouchPad>(Node("TouchPad", canvas));

            var prefabs = Node("Prefabs", active: false);
            var player = Node("Player", tag: "Player");
            Box(player, new Vector3(1f, 1f, 2f), trigger: true);
            GameObject[] Children(string name) => Enumerable.Range(0, 3).Select(i => Node(name + i, player, active: false)).ToArray();
            var car = Add<CarController>(player, "startPoint", start.transform, "camFollow", follow,
                "carFacades", Children("Facade"), "goStealths", Children("StealthModel"),
                "goShield", Node("Shield", player, active: false), "sprintEffect", Node("SprintEffect", player, active: false),
                "sprintShield", Node("SprintShield", player, active: false), "rayPoint", Node("RayPoint", player, z: 1f).transform,
                "energyEffect", Node("EnergyEffect", prefabs),
                "sprintClip", new AudioClip("sprint"), "stealthClip", new AudioClip("stealth"), "overClip", new AudioClip("over"),
                "runClip", new AudioClip("run"), "tostationClip", new AudioClip("tostation"), "energyClip", new AudioClip("energy"));

            var play = Add<PlayManager>(Node("PlayManager"));
            var stealthGroup = Node("StealthGroup", canvas);
            var stealth = Btn("Stealth", stealthGroup, () => car.Stealth(0));
            var sprint = Btn("Sprint", canvas, () => car.Sprint(0));
            stealth.interactable = sprint.interactable = false;
            var ready = Label("Ready", canvas);
            ready.enabled = false;
            var tutorialPanel = Node("TutorialPanel", canvas, active: false);
            var tutorial = Add<Tutorial>(tutorialPanel, "goPics", Enumerable.Range(1, 3).Select(i => Bar("Picture" + i, tutorialPanel).gameObject).ToArray());
            Btn("Next", tutorialPanel, tutorial.OnResume);
            Btn("Pause", canvas, play.ShowPause);
            var pause = Node("PausePanel", canvas, active: false);
            Btn("Resume", pause, play.OnResume);
            Btn("Restart", pause, play.OnRestart);
            Btn("Lobby", pause, play.OnBackLobby);
            var revival = Node("RevivalPanel", canvas, active: false);
            var timer = Label("Timer", revival);
            var cost = Btn("Cost", revival, play.RevivalCost);
            Btn("Free", revival, play.RevivalFree);
            Btn("Give up", revival, play.GiveupRevival);
            var over = Node("GameOverPanel", canvas, active: false);
            Set(play, "coinText", Label("Coin", canvas), "distSilder", Add<Slider>(Node("OilStationDistance", canvas)),
                "velorityText", Label("Speed", canvas), "RemainingOilBar", Bar("Fuel", canvas),
                "goOverTips", Label("OverTips", canvas, active: false).gameObject, "readyText", ready,
                "stealthBar", Bar("StealthBar", stealthGroup), "stealthAnim", stealth.gameObject.AddComponent<Animator>(), "stealthBtn", stealth,
                "sprintBar", Bar("SprintBar", canvas), "sprintAnim", sprint.gameObject.AddComponent<Animator>(), "sprintBtn", sprint,
                "tutorialPanel", tutorialPanel, "pausePanel", pause, "revivalPanel", revival, "timerVal", timer, "btnCost", cost,
                "gameoverPanel", over, "scoreVal", Label("Score", over), "distVal", Label("Distance", over),
                "continuousOverVal", Label("Combo", over), "rewardVal", Label("Reward", over), "playerCar", car,
                "clickClip", new AudioClip("click"), "coinClip", new AudioClip("coin"));
            Btn("Get", over, play.OnGet);
            Btn("Double", over, play.OnDGet);

            var station = Node("OilStation", prefabs);
            Box(Node("OilBox", station, y: 1f, tag: "OilBox", layer: 10), new Vector3(6f, 2f, 1f), trigger: true);
            Add<RoadManager>(Node("RoadManager"), "roadParent", Node("Roads").transform, "nextPointTr", start.transform,
                "initRoadNumber", 5, "roadNumberLimit", 6, "oilStationPrefab", station, "roadPrefabs", new[]
                {
                    Road(prefabs, "RoadA", ai: new[] { (2, 30f), (3, 15f) }, chestLane: 0, area: "AccelerateArea", areaLane: 0),
                    Road(prefabs, "RoadB", ai: new[] { (0, 20f), (2, 40f) }, chestLane: 3, area: "DecelerateArea", areaLane: 3),
                });
        }

        /// <summary>A road piece 50 long: AI cars in the given lanes, a row of energy in lane 1, a chest and a zone.</summary>
        static GameObject Road(GameObject holder, string name, (int lane, float z)[] ai, int chestLane, string area, int areaLane)
        {
            var road = Node(name, holder);
            Node("NextPoint", road, z: 50f);
            Box(Node("NextTrigger", road, z: 48f, tag: "NextTrigger"), new Vector3(9f, 2f, 1f), trigger: true);
            foreach (var (lane, z) in ai)
            {
                var aiCar = Node("AI", road, Lanes[lane], 0f, z, tag: "AI", layer: 9);
                Box(aiCar, new Vector3(1f, 1f, 2f));
                var controller = Add<AIController>(aiCar);
                Add<AITrigger>(Box(Node("AITrigger", aiCar, z: -12f), new Vector3(6f, 1f, 20f), trigger: true).gameObject, "controller", controller);
            }
            for (float z = 6f; z <= 26f; z += 5f)
                Box(Node("Energy", road, Lanes[1], 0f, z, tag: "Energy"), new Vector3(0.6f, 0.6f, 0.6f), trigger: true);
            Box(Node("Box", Node("Chest", road, Lanes[chestLane], 0f, 40f), tag: "TreasureChest"), new Vector3(1f, 1f, 1f), trigger: true);
            Box(Node(area, road, Lanes[areaLane], 0f, 20f, tag: area), new Vector3(1.4f, 1f, 4f), trigger: true);
            return road;
        }

        static CarAttr Car(int price, float speed, float accelerate, float overRange, float oil, float sprint, float stealth, int shield, int upCost) =>
            Set(new CarAttr(), "m_price", price, "m_speed", speed, "m_accelerate", accelerate, "m_overRange", overRange,
                "m_oilCapacity", oil, "m_oilCost", 3f, "m_overSpeedUp", 0.2f, "m_upCost", upCost, "m_grow_upCost", 50,
                "m_sprintInterval", sprint, "m_stealthInterval", stealth, "m_shieldCount", shield);

        static GameObject Node(string name, GameObject parent = null, float x = 0f, float y = 0f, float z = 0f,
            bool active = true, string tag = "Untagged", int layer = 0)
        {
            var go = new GameObject(name) { tag = tag, layer = layer };
            go.transform.SetParent(parent?.transform, false);
            go.transform.localPosition = new Vector3(x, y, z);
            go.SetActive(active);
            return go;
        }

        static T Add<T>(GameObject go, params object[] fields) where T : Component => Set(go.AddComponent<T>(), fields);

        /// <summary>Sets serialized fields by name, as a scene does; a name that is not one fails.</summary>
        static T Set<T>(T target, params object[] fields)
        {
            for (int i = 0; i < fields.Length; i += 2)
            {
                var field = target.GetType().GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (field == null || !field.IsPublic && !field.IsDefined(typeof(SerializeField)))
                    throw new ArgumentException($"{target.GetType().Name} has no serialized field {fields[i]}");
                field.SetValue(target, fields[i + 1]);
            }
            return target;
        }

        static BoxCollider Box(GameObject go, Vector3 size, bool trigger = false) =>
            Add<BoxCollider>(go, "size", size, "isTrigger", trigger);

        static Button Btn(string name, GameObject parent, UnityAction onClick)
        {
            var button = Add<Button>(Node(name, parent));
            button.onClick.AddListener(onClick);
            return button;
        }

        static Text Label(string name, GameObject parent, string text = "", bool active = true) =>
            Add<Text>(Node(name, parent, active: active), "text", text);

        static Image Bar(string name, GameObject parent) => Add<Image>(Node(name, parent));

        static GameObject CostDialog(string name, GameObject parent, UnityAction ok, UnityAction close)
        {
            var dialog = Node(name, parent, active: false);
            Label("TxtCost", Node("Frame", dialog));
            Btn("OK", dialog, ok);
            Btn("Close", dialog, close);
            return dialog;
        }

        /// <summary>A switch button whose children "On" and "Off" show its state.</summary>
        static Transform Switch(string name, GameObject parent, UnityAction onClick)
        {
            var button = Btn(name, parent, onClick);
            Label("On", button.gameObject, name + " on");
            Label("Off", button.gameObject, name + " off", active: false);
            return button.transform;
        }
    }
}
