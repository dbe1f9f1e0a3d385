/*
 * Daily rewards: Reward elements sit directly under Daily, each giving an id, a PropertyType and a
 * value.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

public class Daily
{
    [XmlElement("Reward")]
    public List<Reward> List{ get; set; }
}

public class Reward
{
    [XmlAttribute("id")]
    public int id{ get; set; }

    [XmlAttribute("PropertyType")]
    public PropertyType PropertyType{ get; set;}

    [XmlAttribute("value")]
    public int value{ get; set;}
}
