/*
 * Experience table: interval and formula attributes, plus Exp elements that pair an ID with a
 * Value and are read into LevelItem.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

public class ExpList
{
    //每一级经验的差值
    [XmlAttribute("interval")]
    public int interval { get; set; }

    //经验计算公式
    [XmlAttribute("formula")]
    public int formula { get; set; }

    [XmlElement("Exp")]
    public List<Exp> LevelItem { get; set; }
}

public class Exp
{
    [XmlAttribute("ID")]
    public int ID { get; set; }

    [XmlAttribute("Value")]
    public int Value { get; set; }
}
