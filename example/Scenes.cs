using System;
using UnityEngine;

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
            Engine.ArrayLengths["MenuScene.modeSprite"] = 2;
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
            }
            return null;
        }
    }
}
