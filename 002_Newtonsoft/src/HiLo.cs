/*
 * Hi-Lo tables: each Multiple element has cost and change attributes and a list of HiLoRound
 * elements, each giving an id, a ProbType, a value, a reward and a showReward flag.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

public class HiLo
{
    [XmlElement("Multiple")]
    public List<HiLoMultiple> Multiple { get; set; }
}

public class HiLoMultiple
{
    [XmlElement("HiLoRound")]
    public List<HiLoRound> List { get; set; }

    [XmlAttribute("cost")]
    public int cost { get; set; }

    [XmlAttribute("change")]
    public int change { get; set; }
}

public class HiLoRound
{
    [XmlAttribute("id")]
    public int id { get; set; }

    [XmlAttribute("probType")]
    public ProbType ProbType { get; set; }

    [XmlAttribute("value")]
    public int value { get; set; }

    [XmlAttribute("reward")]
    public int reward { get; set; }

    /// <summary>
    /// Must be an XML boolean, such as true, false, 1 or 0.
    /// </summary>
    [XmlAttribute("showReward")]
    public bool showReward { get; set; }
}
