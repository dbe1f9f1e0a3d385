/*
 * Maps level-package XML to a flat list of LevelPackage entries, with all unlock and pricing data
 * stored as attributes.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

public class LevelSetting
{
    [XmlElement("LevelPackage")]
    public List<LevelPackage> List { get; set;}
}

/// <summary>
/// Attribute names are case-sensitive: Price reads the lowercase price attribute, and levelCount
/// must match its camel case.
/// </summary>
public class LevelPackage
{
    //关卡包的ID
    [XmlAttribute("id")]
    public int id { get; set; }

    //解锁的花费
    [XmlAttribute("cost")]
    public int cost { get; set; }

    //解锁的星星数量
    [XmlAttribute("unlockstar")]
    public int unlockstar { get; set; }

    //收费类型
    [XmlAttribute("PropertyType")]
    public PropertyType PropertyType { get; set; }

    //收费价格
    [XmlAttribute("price")]
    public int Price { get; set; }

    //关卡数量
    [XmlAttribute("levelCount")]
    public int levelCount { get; set; }
}
