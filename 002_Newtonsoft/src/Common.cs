/*
 * Settings read from the Common XML element, mostly single integers. Four lists arrive as strings
 * (S_ShopSale, S_ShopPrice, S_GoldList, S_DiamondList). On first read, each string is parsed by
 * Extensions.GetIntArrary into an int array and cached in a private field, so the XML holds only
 * the strings.
 */
using System.Xml.Serialization;
using System;

public class Common
{
    //关卡选择界面提高广告出现概率
    [XmlElement("ADProb_SelectLevel")]
    public int ADProb_SelectLevel { get; set;}

    //关卡结束页面提高广告出现概率
    [XmlElement("ADProb_LevelGameOver")]
    public int ADProb_LevelGameOver { get; set;}

    //每日登陆奖励界面提高广告出现概率
    [XmlElement("ADProb_DailyReward")]
    public int ADProb_DailyReward { get; set;}

    //成就奖励界面提高广告出现概率
    [XmlElement("ADProb_Achieve")]
    public int ADProb_Achieve { get; set;}

    //广告最小显示时间间隔
    [XmlElement("ADminInterval")]
    public int ADminInterval { get; set;}

    //游戏中现金是初始值的几倍
    [XmlElement("SetUpGoldCount")]
    public int SetUpGoldCount { get; set;}

    //游戏中钻石是初始值的几倍
    [XmlElement("SetUpDiamondCount")]
    public int SetUpDiamondCount { get; set;}

    //看广告的钻石获取
    [XmlElement("AD_Diamond")]
    public int AD_Diamond { get; set;}

    //看广告的现金获取
    [XmlElement("AD_Coin")]
    public int AD_Coin { get; set;}

    //看广告每天上限次数
    [XmlElement("AD_Uplimit")]
    public int AD_Uplimit { get; set;}

    //商店现金和钻石打折对应列表
    [XmlElement("ShopSale")]
    public string S_ShopSale { get; set;}
    /// <summary>
    /// Cache for ShopSale; it stays null until the getter runs.
    /// </summary>
    [NonSerialized]private int[] shopsale;

    public int[] ShopSale{
        // Parses S_ShopSale once and then keeps the result, so setting S_ShopSale after the first
        // read has no effect on ShopSale. ShopPrice, GoldList and DiamondList use the same
        // pattern.
        get{
            if (shopsale == null)
            {
                shopsale = Extensions.GetIntArrary(S_ShopSale);
            }
            return shopsale;
        }
    }

    //商店现金和钻石对应列表
    [XmlElement("ShopPrice")]
    public string S_ShopPrice { get; set;}
    [NonSerialized]private int[] shopprice;

    public int[] ShopPrice
    {
        get
        {
            if (shopprice == null)
            {
                shopprice = Extensions.GetIntArrary(S_ShopPrice);
            }
            return shopprice;
        }
    }

    //获得现金列表
    [XmlElement("GoldList")]
    public string S_GoldList { get; set; }
    [NonSerialized]private int[] goldlist;

    public int[] GoldList
    {
        get
        {
            if (goldlist == null)
            {
                goldlist = Extensions.GetIntArrary(S_GoldList);
            }
            return goldlist;
        }
    }

    //获得钻石列表
    [XmlElement("DiamondList")]
    public string S_DiamondList { get; set; }
    [NonSerialized]private int[] diamondlist;

    public int[] DiamondList
    {
        get
        {
            if (diamondlist == null)
            {
                diamondlist = Extensions.GetIntArrary(S_DiamondList);
            }
            return diamondlist;
        }
    }

    //单人花费
    [XmlElement("SingleCost")]
    public int SingleCost { get; set;}

    //双人花费
    [XmlElement("DoubleCost")]
    public int DoubleCost { get; set;}
}
