/*
 * Slot settings: a probSum, a spin cost and three multiplier costs as attributes, plus SlotItem
 * elements that each name a Bonus with an amount and a prob value.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

public class SlotBonus
{
    //设置概率总和
    [XmlAttribute("probSum")]
    public int probSum { get; set;}

    //旋转花费
    [XmlAttribute("cost")]
    public int cost { get; set; }

    //翻倍1花费
    [XmlAttribute("multiple1")]
    public int multiple1 { get; set; }

    //翻倍2花费
    [XmlAttribute("multiple2")]
    public int multiple2 { get; set; }

    //翻倍3花费
    [XmlAttribute("multiple3")]
    public int multiple3 { get; set; }

    [XmlElement("SlotItem")]
    public List<SlotItem> SlotItem { get; set;}
}

/// <summary>
/// Amount and Prob read the lowercase attributes amount and prob.
/// </summary>
public class SlotItem
{
    [XmlAttribute("Bonus")]
    public Bonus Bonus { get; set;}

    [XmlAttribute("amount")]
    public int Amount { get; set;}

    [XmlAttribute("prob")]
    public int Prob { get; set;}
}
