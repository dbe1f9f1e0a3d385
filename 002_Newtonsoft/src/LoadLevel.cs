/*
 * Loads a level layout from an asset bundle and applies it to the table. ImportXML stores the
 * completion callback, clears the previous balls under the shared container, chooses a local or
 * remote bundle by configured version and starts LoadWWW, which hands the level asset's text to a
 * lambda that parses it and calls analysisXml. analysisXml copies scoring, time and reward
 * settings from the root attributes into the public fields, moves the cue ball, spawns every other
 * ball from Resources and finally invokes the stored callback. Instance points at the last
 * component that ran Awake or ImportXML.
 */
using UnityEngine;
using System.Xml;
using System;
using System.Collections;
using System.Globalization;

public class LoadLevel : MonoBehaviour { //status control

    public static LoadLevel Instance {get; private set;}

    /// <summary>
    /// Set by ImportXML; the level file's levelPackage attribute may replace LevelPackage.
    /// </summary>
    public int LevelPackage;
    public int LevelNo;
    public bool order = false;
    public bool strokesEnabled = true;
    /// <summary>
    /// Default thresholds, foul penalties and rewards; analysisXml overwrites them whenever the
    /// matching attributes are present.
    /// </summary>
    public int myTime0 = 60;
    public int myTime1 = 50;
    public int myTime2 = 45;
    public int myTime3 = 40;
    public bool timeEnabled = false;
    public int foulTime1;
    public int foulTime2 = 5;
    public int foulTime3 = 10;
    public int star0 = 10;
    public int star1 = 8;
    public int star2 = 6;
    public int star3 = 5;
    public int foulStrokes1 = 1;
    public int foulStrokes2 = 1;
    public int foulStrokes3 = 2;
    public int foulStrokes4 = 2;
    public int reward1 = 50;
    public int reward2 = 50;
    public int reward3 = 50;

    private void Awake()
    {
        Instance = this;
    }

    IEnumerator LoadWWW(string url, int version, int package, int level, Action<string> LoadComple)
    {
        // Unity's cache returns a stored bundle of the same version instead of downloading it
        // again.
        WWW www = WWW.LoadFromCacheOrDownload(url, version);
        yield return www;
        XmlDocument xmlDoc = new XmlDocument();
        // On a download error only the error is logged; level parsing and the completion callback
        // never run.
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log(www.error);
        }
        else
        {
            AssetBundle ab = www.assetBundle;
            // The asset name is built from chapter and level, so chapter 2 level 5 loads P2L5; its
            // ToString text is what gets parsed as XML.
            UnityEngine.Object levelAsset = ab.LoadAsset("P" + package + "L" + level);
            if (LoadComple != null)
            {
                LoadComple(levelAsset.ToString());
            }
            // The callback has already parsed the text synchronously, so the bundle can be
            // unloaded; false keeps objects already loaded from it.
            ab.Unload(false);
            yield break;
        }
    }

    void analysisXml(XmlDocument xmlDoc)
    {

        XmlElement xmlElement = xmlDoc.DocumentElement;
//        （sign）赛道顺序
        order = xmlElement.GetAttribute("order") == "1";
        // TryParse writes 0 into the field when the attribute is malformed; a missing attribute
        // keeps the chapter ImportXML was given.
        if (xmlElement.HasAttribute("levelPackage")) int.TryParse(xmlElement.GetAttribute("levelPackage") ,out LevelPackage);

        if (xmlElement.HasAttribute("reward1"))//读奖励币
        {
            int.TryParse(xmlElement.GetAttribute("reward1"), out reward1);
            int.TryParse(xmlElement.GetAttribute("reward2"), out reward2);
            int.TryParse(xmlElement.GetAttribute("reward3"), out reward3);
        }
        else
        {
            // This uses LevelPackage after the levelPackage attribute may have replaced it;
            // chapter 2 level 3 gives 30 + 40 + 20 = 90 coins for every reward.
            reward1 = reward2 = reward3 = 30 + LevelPackage * 20 + (LevelNo - 1) * 10;
        }

        // strokes0 switches stroke scoring on, and the other stroke and foul attributes are then
        // read too; any of them that is missing or malformed becomes 0.
        if (xmlElement.HasAttribute("strokes0"))
        {
            strokesEnabled = true;
            int.TryParse(xmlElement.GetAttribute("strokes0"), out star0);
            int.TryParse(xmlElement.GetAttribute("strokes1"), out star1);
            int.TryParse(xmlElement.GetAttribute("strokes2"), out star2);
            int.TryParse(xmlElement.GetAttribute("strokes3"), out star3);
            int.TryParse(xmlElement.GetAttribute("foulStrokes1"), out foulStrokes1);
            int.TryParse(xmlElement.GetAttribute("foulStrokes2"), out foulStrokes2);
            int.TryParse(xmlElement.GetAttribute("foulStrokes3"), out foulStrokes3);
            int.TryParse(xmlElement.GetAttribute("foulStrokes4"), out foulStrokes4);
        }
        else
        {
            strokesEnabled = false;
        }

        // time0 does the same for time scoring; without it the time fields keep their previous
        // values and timeEnabled is false.
        if (xmlElement.HasAttribute("time0"))
        {
            timeEnabled = true;
            int.TryParse(xmlElement.GetAttribute("time0"), out myTime0);
            int.TryParse(xmlElement.GetAttribute("time1"), out myTime1);
            int.TryParse(xmlElement.GetAttribute("time2"), out myTime2);
            int.TryParse(xmlElement.GetAttribute("time3"), out myTime3);
            int.TryParse(xmlElement.GetAttribute("foulTime1"), out foulTime1);
            int.TryParse(xmlElement.GetAttribute("foulTime2"), out foulTime2);
            int.TryParse(xmlElement.GetAttribute("foulTime3"), out foulTime3);
        }
        else
        {
            timeEnabled = false;
        }
        // Each child of the Level root is one ball with a name attribute; its grandchildren named
        // position, rotation and scale hold x, y and z elements.
        XmlNodeList nodeList = xmlDoc.SelectSingleNode("Level").ChildNodes;

        foreach (XmlElement xmlelment in nodeList)
        {
            string ballName = xmlelment.GetAttribute("name");
            string ballPrefab = "Prefabs/" + ballName;
            Vector3 position = Vector3.zero;
            Vector3 rotation = Vector3.zero;
            // A ball whose file gives no scale values keeps a zero scale.
            Vector3 scale = Vector3.zero;

            foreach (XmlElement xmlelment2 in xmlelment.ChildNodes)
            {
                foreach (XmlElement x in xmlelment2.ChildNodes)
                {
                    if (x.Name == "position")
                    {
                        foreach (XmlElement xmlelment3 in x.ChildNodes)
                        {
                            switch (xmlelment3.Name)
                            {
                                case "x":
                                    // float.Parse throws on malformed text; the invariant culture
                                    // reads the level files' decimal point on any device.
                                    position.x = float.Parse(xmlelment3.InnerText, CultureInfo.InvariantCulture);
                                    break;
                                case "y":
                                    position.y = float.Parse(xmlelment3.InnerText, CultureInfo.InvariantCulture);
                                    break;
                                case "z":
                                    position.z = float.Parse(xmlelment3.InnerText, CultureInfo.InvariantCulture);
                                    break;
                            }
                        }
                    }
                    else if (x.Name == "rotation")
                    {
                        foreach (XmlElement xmlelment3 in x.ChildNodes)
                        {
                            switch (xmlelment3.Name)
                            {
                                case "x":
                                    rotation.x = float.Parse(xmlelment3.InnerText, CultureInfo.InvariantCulture);
                                    break;
                                case "y":
                                    rotation.y = float.Parse(xmlelment3.InnerText, CultureInfo.InvariantCulture);
                                    break;
                                case "z":
                                    rotation.z = float.Parse(xmlelment3.InnerText, CultureInfo.InvariantCulture);
                                    break;
                            }
                        }
                    }
                    else if (x.Name == "scale")
                    {
                        foreach (XmlElement xmlelment3 in x.ChildNodes)
                        {
                            switch (xmlelment3.Name)
                            {
                                case "x":
                                    scale.x = float.Parse(xmlelment3.InnerText, CultureInfo.InvariantCulture);
                                    break;
                                case "y":
                                    scale.y = float.Parse(xmlelment3.InnerText, CultureInfo.InvariantCulture);
                                    break;
                                case "z":
                                    scale.z = float.Parse(xmlelment3.InnerText, CultureInfo.InvariantCulture);
                                    break;
                            }
                        }
                    }


                }

                // This runs once for each child of the ball element. The cue ball already exists,
                // so it is only rotated, scaled and moved; every other name is instantiated from
                // Prefabs.
                if (ballName == "CueBall")//母球比较特殊
                {
                    GameObject cueBall = PoolGameController.GameInstance.cueBall;
                    cueBall.transform.eulerAngles = rotation;
                    cueBall.transform.localScale = scale;
                    cueBall.transform.position = position;
                }
                else
                {//目标球
                    GameObject ball = Instantiate(Resources.Load(ballPrefab), position, Quaternion.Euler(rotation)) as GameObject;
                    ball.transform.localScale = scale;
                    // Drops the 7-character (Clone) suffix Unity adds, so the ball keeps its
                    // prefab name.
                    ball.name = ball.name.Substring(0, ball.name.Length - 7);
                    // With worldPositionStays false, the file's coordinates become local to the
                    // Balls container.
                    ball.transform.SetParent(PoolGameController.GameInstance.redBalls.transform, false);
                }



            }

        }	
        // The completion callback runs only after every ball is in place.
        if(LoadComple != null)
        {
            LoadComple();
        }		
    }

    Action LoadComple;

    /// <summary>
    /// Imports the XML.
    /// </summary>
    public void ImportXML(int levelPackage, int levelNo, Action loadComple)
    {
        Instance = this;
        LoadComple = loadComple;
        LevelNo = levelNo;
        LevelPackage = levelPackage;
        // Creates the Balls container on first use; later imports reuse it.
        if (!PoolGameController.GameInstance.redBalls)
        {
            PoolGameController.GameInstance.redBalls = new GameObject();
            PoolGameController.GameInstance.redBalls.name = "Balls";
        }

        // The increment undoes itself, so i stays 0: each pass destroys the first child, and
        // because DestroyImmediate removes it at once the count drops until the container is
        // empty.
        for (int i = 0; i < PoolGameController.GameInstance.redBalls.transform.childCount; i--, i++)
        {
            DestroyImmediate(PoolGameController.GameInstance.redBalls.transform.GetChild(i).gameObject);
        }

        string url;
        int version = 0;
        int id = 0;
        XmlConfigManager.GetABVersion("level", ref version, ref id);
        // A configured version of zero or less loads the bundle shipped in StreamingAssets; a
        // positive one loads from the remote server, cached per version.
        if (version <= 0)
        {
            url = Application.streamingAssetsPath + "/level";
        }
        else
        {
            url = "http://assets.example/8ball/Asset/level";
        }
        StartCoroutine(LoadWWW(url, version, LevelPackage, LevelNo, (xmlText) =>
        {
            XmlDocument xmlDoc = new XmlDocument();
            // Clearing XmlResolver stops the parser from fetching external DTDs or entities named
            // in the level text.
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(xmlText);
            analysisXml(xmlDoc);
        }));     
    }
}
