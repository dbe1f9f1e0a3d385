using System;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The host's scene table: what each unwritten Unity scene and prefab holds (root objects, their scripts,
    /// prefab compositions and the lengths of indexed array fields). Tests use this same table.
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

        static void Build(string scene)
        {
            switch (scene)
            {
                case "Shop":
                    // The pack buttons call OnClick(2) (gold for diamonds) or OnClick(3) (diamonds), as wired in the scene.
                    ShopScript shop = Root("Shop", typeof(ShopScript)).GetComponent<ShopScript>();
                    for (int i = 0; i < 6; i++)
                    {
                        shop.transform.Find("bg/mask_coin/container_coin/item" + i + "/buy" + i).gameObject.AddComponent<Button>().onClick.AddListener(() => shop.OnClick(2));
                        shop.transform.Find("bg/mask_diamond/container_diamond/item" + i + "/buy" + i).gameObject.AddComponent<Button>().onClick.AddListener(() => shop.OnClick(3));
                    }
                    break;
                case "slot":
                    // The lever's knob rests at the middle of the screen, where the host's drag starts.
                    SlotManager slot = Root("slot", typeof(SlotManager)).GetComponent<SlotManager>();
                    slot.btn_play.transform.position = new Vector3(Screen.width / 2, Screen.height / 2, 0);
                    slot.paytable.AddComponent<PaytableScript>();
                    slot.paytable.SetActive(false);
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
                    Child(main, "money", typeof(PropertyUIScript));
                    Child(main, "diamond", typeof(PropertyUIScript)).GetComponent<PropertyUIScript>().propertyType = PropertyType.Diamond;
                    Child(main, "btn_video", typeof(ADScript));
                    Child(main, "Daily", typeof(DailyManager));
                    Child(main, "FacebookRemind", typeof(FacebookRemind)).SetActive(false);
                    Child(main, "AchieveMsg", typeof(AchieveMsgControler));
                    break;
                case "Achievement":
                    Root("Achievement", typeof(AchievementScene));
                    break;
            }
        }

        static GameObject Prefab(string path)
        {
            switch (path)
            {
                case "MenuScene.Info":
                    GameObject info = Root("Info", typeof(InfoManager));
                    Child(info, "choisePortrait").SetActive(false);
                    return info;
                case "SelectScene.Rate":
                    return Root("Rate", typeof(RateScript));
                case "GameDataManager.ChooseData":
                    return Root("ChooseData", typeof(ChooseDataScript));
                case "GameDataManager.LowVersion":
                    return Root("LowVersion", typeof(LowVersion));
                case "ShopScript.msgPanel":
                    return Root("MessagePanel", typeof(MessagePanel));
                case "ShopScript.Effect":
                case "ADScript.Effect":
                    return Root("VungleReward", typeof(VungleReward));
                case "ADScript.Go_MsgBox":
                    return Root("MsgBox", typeof(ADCMsgBoxScript));
                case "SlotManager.chipFly":
                    return Root("ChipErupt", typeof(ChipErupt));
            }
            return null;
        }
    }
}
