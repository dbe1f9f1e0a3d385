using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The host's scene table: what each unwritten Unity scene and prefab holds (root objects, their scripts,
    /// prefab compositions and the lengths of indexed array fields). Tests use this same table.
    /// The table's cushions are the plain Cushions below on each ball, not colliders.
    /// </summary>
    public static class Scenes
    {
        public static void Install()
        {
            Engine.SceneBuilder = Build;
            Engine.PrefabBuilder = Prefab;
            Engine.ArrayLengths["MenuScene.salarySprite"] = 2;
            Engine.ArrayLengths["MenuScene.modeSprite"] = 4;
            Engine.ArrayLengths["SlotManager.Arrows"] = 6;
            Engine.ArrayLengths["SlotManager.item_Sprite"] = 5;
            Engine.ArrayLengths["SlotManager.costButton"] = 3;
            Engine.ArrayLengths["SlotManager.btn_Sprite"] = 2;
            Engine.ArrayLengths["SlotManager.frame"] = 3;
            Engine.ArrayLengths["HiLoScene.sprite"] = 15;
            Engine.ArrayLengths["HiLoScene.table_sprite"] = 3;
            Engine.ArrayLengths["HiLoScene.point_sprite"] = 2;
            Engine.ArrayLengths["HiLoScene.light_sprite"] = 3;
            Engine.ArrayLengths["HiLoScene.costButton"] = 3;
            Engine.ArrayLengths["HiLoScene.btn_Sprite"] = 2;
            Engine.ArrayLengths["HiLoScene.costText"] = 2;
            Engine.ArrayLengths["switchScript.OnOffSprite"] = 2;
            Engine.ArrayLengths["PoolGameController.BallSprite"] = 15;
            Engine.ArrayLengths["PoolGameController.TeachAnim"] = 8;
            Engine.ArrayLengths["LevelBtnScript.BtnBG"] = 4;
            Engine.ArrayLengths["RoomManageMoBe.roomSprite"] = 5;
        }

        static GameObject Root(string name, params Type[] scripts)
        {
            GameObject go = new GameObject(name);
            foreach (Type script in scripts)
            {
                go.AddComponent(script);
            }
            return go;
        }

        static GameObject Child(GameObject parent, string name, params Type[] scripts)
        {
            GameObject go = Root(name, scripts);
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        /// <summary>Makes an object a ball: rigidbody, sphere collider (scaled to the diameter), ball script and the cushions.</summary>
        static GameObject Ball(GameObject ball, string name, SnookerBallController.BallType type)
        {
            ball.name = name;
            ball.tag = "Ball";
            ball.transform.localScale = Vector3.one * PoolGameController.Diameter;
            Rigidbody body = ball.AddComponent<Rigidbody>();
            body.mass = 0.2f;
            body.drag = 2f;
            ball.AddComponent<SphereCollider>();
            ball.AddComponent<SnookerBallController>().ballType = type;
            ball.AddComponent<Cushions>();
            return ball;
        }

        /// <summary>Events the scene's inspector wires on an object, wired again on each copy of it, as Unity's persistent calls are.</summary>
        public class Wiring : MonoBehaviour
        {
            public Action<GameObject> Wire;

            void Awake()
            {
                Wire(gameObject);
            }
        }

        static GameObject Wired(GameObject go, Action<GameObject> wire)
        {
            go.AddComponent<Wiring>().Wire = wire;
            return go;
        }

        static void Player(BasePlayer player, int n)
        {
            player.name = player.PlayerName = "Player" + n;
            player.IsMe = n == 1;
            player.ScorePanel.AddComponent<Portrait8ballScript>();
        }

        /// <summary>The table: the controller's scene objects (its fields) get their parts here.</summary>
        static void BuildMain()
        {
            PoolGameController game = Root("PoolGameController", typeof(PoolGameController), typeof(LoadLevel)).GetComponent<PoolGameController>();
            game.mainCamera.AddComponent<Camera>().transform.position = new Vector3(0f, 30f, -10f);
            game.mainCamera.transform.LookAt(Vector3.zero);
            game.topCamera.AddComponent<Camera>().transform.position = new Vector3(0f, 30f, 0f);
            game.topCamera.transform.LookAt(Vector3.zero, Vector3.forward);
            Ball(game.cueBall, "CueBall", SnookerBallController.BallType.WHITE).AddComponent<CueBallScript>();
            game.cueBall.tag = "Untagged";
            game.cueBall.transform.position = new Vector3(0f, 0.42f, -8.5f);
            game.redBalls.name = "Balls";
            for (int i = 1; i <= 15; i++)
            {
                Ball(Child(game.redBalls, ""), "Ball" + i, i < 8 ? SnookerBallController.BallType.SOLID : i == 8 ? SnookerBallController.BallType.BLACK : SnookerBallController.BallType.STRIPE);
            }
            game.redBalls.AddComponent<RackScript>();
            // The cloth: its top is the plane the balls rest on, reaching the cushions' edge.
            GameObject table = Root("table", typeof(BoxCollider));
            table.GetComponent<BoxCollider>().size = new Vector3(12.3f, 0f, 24.9f);
            table.transform.position = new Vector3(0f, 0.42f - PoolGameController.Diameter / 2, 0f);
            game.cue.AddComponent<Renderer>();
            game.cue.AddComponent<cueScript>();
            // The control bar is centred on the screen: its spin picker, at its origin, where the host's drag starts, and the
            // force bar at a side (InitBar puts it on the side the settings name).
            game.controlBar.transform.position = new Vector3(Screen.width / 2, Screen.height / 2, 0);
            game.forceBar.transform.SetParent(game.controlBar.transform, false);
            game.forceBar.transform.localPosition = new Vector3(300f, 0f, 0f);
            Child(game.controlBar, "side", typeof(sideBtnScript));
            Child(game.controlBar, "minitrim", typeof(minitrimScript));
            Child(game.controlBar, "strike", typeof(Button), typeof(strikeBtnScript));
            Player(game.CurrentPlayer, 1);
            Player(game.OtherPlayer, 2);
            for (int i = 1; i <= 6; i++)
            {
                Root("Pocket" + i, typeof(PocketsController), typeof(TriggerController));
            }
            Root("Score", typeof(Text), typeof(ScoreController));
            Root("GameOverAlone", typeof(GameOverAloneScript));
            Root("GameOverLevel", typeof(GameOverLevelScript));
            Root("GameOver", typeof(GameOverScript));
            if (Global.Mode == GameMode.VS)
            {
                Root("VSPoolGameController", typeof(VSPoolGameController));
            }
            Root("MessageHelper", typeof(MessageHelper));
            Child(game.gameObject, "AchieveMsg", typeof(AchieveMsgControler));
        }

        /// <summary>The gold and diamond counters a screen shows; a tap opens the Shop on that currency.</summary>
        static void Counters(GameObject parent)
        {
            foreach (string name in new[] { "money", "diamond" })
            {
                Wired(Child(parent, name, typeof(Button), typeof(PropertyUIScript)), g => g.GetComponent<Button>().onClick.AddListener(g.GetComponent<PropertyUIScript>().OnClick));
            }
            parent.transform.Find("diamond").GetComponent<PropertyUIScript>().propertyType = PropertyType.Diamond;
        }

        static void Build(string scene)
        {
            switch (scene)
            {
                case "Store":
                    GameObject store = Root("Store", typeof(StoreScene));
                    Counters(store);
                    Child(store, "AchieveMsg", typeof(AchieveMsgControler));
                    break;
                case "Shop":
                    // The pack buttons call OnClick(2) (gold for diamonds) or OnClick(3) (diamonds), as wired in the scene.
                    ShopScript shop = Root("Shop", typeof(ShopScript)).GetComponent<ShopScript>();
                    // The tab marker's animator: each trigger moves it to its state (toleft: the diamond tab).
                    Animator buoy = shop.transform.Find("bg/silder/buoy").gameObject.AddComponent<Animator>();
                    buoy.Transitions["toleftquick"] = "Base Layer.shop_bouy_toleft";
                    buoy.Transitions["torightquick"] = "Base Layer.shop_bouy_toright";
                    for (int i = 0; i < 6; i++)
                    {
                        shop.transform.Find("bg/mask_coin/container_coin/item" + i + "/buy" + i).gameObject.AddComponent<Button>().onClick.AddListener(() => shop.OnClick(2));
                        shop.transform.Find("bg/mask_diamond/container_diamond/item" + i + "/buy" + i).gameObject.AddComponent<Button>().onClick.AddListener(() => shop.OnClick(3));
                    }
                    break;
                case "slot":
                    // The lever's knob rests at the middle of the screen, where the host's drag starts.
                    SlotManager slot = Root("slot", typeof(SlotManager)).GetComponent<SlotManager>();
                    Child(slot.gameObject, "AchieveMsg", typeof(AchieveMsgControler));
                    slot.btn_play.transform.position = new Vector3(Screen.width / 2, Screen.height / 2, 0);
                    slot.paytable.AddComponent<PaytableScript>();
                    slot.paytable.SetActive(false);
                    break;
                case "HiLo":
                    Child(Root("HiLo", typeof(HiLoScene)), "AchieveMsg", typeof(AchieveMsgControler));
                    break;
                case "Splash":
                    foreach (Type manager in new[] { typeof(GameDataManager), typeof(XmlConfigManager), typeof(ABManager), typeof(TimeManager),
                        typeof(AudioManager), typeof(BackKeyManager), typeof(ReportManager), typeof(AchievementManager), typeof(GlobalScript),
                        typeof(UnityUtilities.Initializer), typeof(IAPInterface), typeof(VungleScript), typeof(SupersonicBehaviour) })
                    {
                        Root(manager.Name, manager);
                    }
                    Root("SocialManager", typeof(Social));
                    Root("Splash", typeof(SplashScene));
                    break;
                case "Menu":
                    GameObject main = Root("cvs_Main", typeof(MenuScene));
                    Counters(main);
                    Child(main, "btn_video", typeof(ADScript));
                    Child(main, "Daily", typeof(DailyManager));
                    Child(main, "FacebookRemind", typeof(FacebookRemind)).SetActive(false);
                    Child(main, "Quit").SetActive(false);
                    // The gold refill button holds its countdown text and image.
                    MenuScene menu = main.GetComponent<MenuScene>();
                    menu.text_salary.transform.SetParent(menu.btn_salary.transform, false);
                    menu.im_salary.transform.SetParent(menu.btn_salary.transform, false);
                    menu.btn_salary.SetActive(false);
                    Child(main, "AchieveMsg", typeof(AchieveMsgControler));
                    break;
                case "Achievement":
                    Root("Achievement", typeof(AchievementScene));
                    break;
                case "Select":
                    GameObject select = Root("Select", typeof(SelectScene));
                    Counters(select);
                    Child(select, "StageUnlock").SetActive(false);
                    break;
                case "Main":
                    BuildMain();
                    break;
                case "VSSelectRoom":
                    Root("cvs_VSSelectRoom", typeof(VSSelectRoomController));
                    break;
                case "VSMatch":
                    Child(Root("cvs_VSMatch", typeof(VSMatchController)), "Me", typeof(PlayerMoBe)).GetComponent<PlayerMoBe>().IsMe = true;
                    break;
                case "Tip":
                    GameObject tip = Root("cvs_Tip", typeof(TipController));
                    Child(tip, "Tip").SetActive(false);
                    Child(tip, "Tip_NeedChips").SetActive(false);
                    break;
            }
        }

        /// <summary>
        /// A store row: its use button, in-use mark and buy button (with its gold and diamond icons) show only as the script finds
        /// the item owned, in use or not owned; the given parts start hidden too.
        /// </summary>
        static GameObject Hidden(GameObject row, params string[] parts)
        {
            foreach (string part in parts.Concat(new[] { "btn_use", "Text_using", "btn_buy", "btn_buy/gold", "btn_buy/diamond" }))
            {
                row.transform.Find(part).gameObject.SetActive(false);
            }
            return row;
        }

        static GameObject Prefab(string path)
        {
            switch (path)
            {
                case "MenuScene.Info":
                    GameObject info = Wired(Root("Info", typeof(InfoManager)), g => g.transform.Find("bg/portrait/NameInputField").GetComponent<InputField>()
                        .onEndEdit.AddListener(g.GetComponent<InfoManager>().ChangeName));
                    Child(info, "choisePortrait").SetActive(false);
                    return info;
                case "RoomManageMoBe.RoomGo":
                    return Wired(Root("RoomGo", typeof(Image), typeof(RoomMoBe), typeof(Button)), g => g.GetComponent<Button>().onClick.AddListener(g.GetComponent<RoomMoBe>().Select));
                case "SelectScene.Rate":
                case "PoolGameController.Rate":
                    return Root("Rate", typeof(RateScript));
                case "Prefabs/Red":
                    return Ball(Root(""), "Red", SnookerBallController.BallType.Red);
                case "Prefabs/Punish":
                    return Ball(Root(""), "Punish", SnookerBallController.BallType.Punish);
                case "SelectScene.LevelBtnPrefabs":
                    return Root("LevelBtn", typeof(LevelBtnScript));
                case "GameDataManager.ChooseData":
                    return Root("ChooseData", typeof(ChooseDataScript));
                case "MenuScene.SettingPrefabs":
                case "PoolGameController.SettingPrefabs":
                    GameObject setting = Root("Setting", typeof(SettingScript));
                    Child(setting, "changeLanguage", typeof(ChangeLanguageScript)).SetActive(false);
                    Child(setting, "languageIcon", typeof(languageIcon));
                    return setting;
                case "PoolGameController.ReplaceCue":
                    ReplaceCueScript replaceCue = Root("ReplaceCue", typeof(ReplaceCueScript)).GetComponent<ReplaceCueScript>();
                    Counters(replaceCue.Panel);
                    return replaceCue.gameObject;
                case "GameDataManager.LowVersion":
                    return Root("LowVersion", typeof(LowVersion));
                case "StoreScene.CueRepair":
                case "ReplaceCueScript.CueRepair":
                    // The price line's text is the template the script fills with the repair cost.
                    GameObject repair = Root("CueRepair", typeof(RepairScript));
                    foreach (string line in new[] { "Text", "TextCN" })
                    {
                        Child(repair, line, typeof(Text)).GetComponent<Text>().text = "{0}";
                        repair.transform.Find(line).gameObject.SetActive(false);
                    }
                    return repair;
                case "StoreScene.CueItem":
                case "ReplaceCueScript.CueItem":
                    // A cue row's repair button and low bar show only below a quarter of its durability.
                    return Hidden(Root("CueItem"), "Repair/btn", "Repair/bar2");
                case "StoreScene.Item":
                    return Hidden(Root("Item"));
                case "ShopScript.msgPanel":
                    return Root("MessagePanel", typeof(MessagePanel));
                case "ShopScript.Effect":
                case "ADScript.Effect":
                    return Root("VungleReward", typeof(VungleReward));
                case "ADScript.Go_MsgBox":
                    return Root("MsgBox", typeof(ADCMsgBoxScript));
                case "SlotManager.chipFly":
                case "HiLoScene.chipFly":
                    return Root("ChipErupt", typeof(ChipErupt));
                case "HiLoScene.HelpPrefab":
                    return Root("Help", typeof(HelpScript));
            }
            // 9-ball levels' balls: Prefabs/Ball1..Ball9.
            int n;
            if (path.StartsWith("Prefabs/Ball") && int.TryParse(path.Substring(12), out n))
            {
                return Ball(Root(""), "Ball" + n, n < 8 ? SnookerBallController.BallType.SOLID : n == 8 ? SnookerBallController.BallType.BLACK : SnookerBallController.BallType.STRIPE);
            }
            return null;
        }
    }

    /// <summary>
    /// A ball's cushions: while the ball is on the table (a pocket has not yet taken its ball script off), a centre past the cloth's
    /// edge (x ±5.8, z ±12.1) is put back on the edge, and the ball comes off it with 80 % of its speed square to it.
    /// </summary>
    public class Cushions : MonoBehaviour
    {
        SnookerBallController ball;
        Rigidbody body;

        void Awake()
        {
            ball = GetComponent<SnookerBallController>();
            body = GetComponent<Rigidbody>();
        }

        void FixedUpdate()
        {
            if (!ball)
            {
                return;
            }
            Vector3 p = transform.position, v = body.velocity;
            if (Mathf.Abs(p.x) > 5.8f && p.x * v.x > 0f || Mathf.Abs(p.z) > 12.1f && p.z * v.z > 0f)
            {
                body.velocity = new Vector3(Mathf.Abs(p.x) > 5.8f ? -0.8f * v.x : v.x, v.y, Mathf.Abs(p.z) > 12.1f ? -0.8f * v.z : v.z);
            }
            transform.position = new Vector3(Mathf.Max(Mathf.Min(5.8f, p.x), -5.8f), p.y, Mathf.Max(Mathf.Min(12.1f, p.z), -12.1f));
        }
    }
}
