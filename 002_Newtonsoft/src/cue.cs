/*
 * Cue catalogue: cueItem elements, each giving an id, Name_CN, Name_EN, force, aim, a
 * PropertyType, price, durability, repair, and preview and texture strings.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

public class Cue
{
    [XmlElement("cueItem")]
    public List<CueItem> cueItem { get; set;}
}

public class CueItem
{
    /// <summary>
    /// Reads the lowercase id attribute.
    /// </summary>
    [XmlAttribute("id")]
    public int ID { get; set; }

    [XmlAttribute("Name_CN")]
    public string Name_CN { get; set; }
    
    [XmlAttribute("Name_EN")]
    public string Name_EN { get; set; }
    
    [XmlAttribute("force")]
    public int force { get; set; }

    [XmlAttribute("aim")]
    public int aim { get; set; }

    [XmlAttribute("PropertyType")]
    public PropertyType PropertyType { get; set; }

    [XmlAttribute("price")]
    public int price { get; set; }

    [XmlAttribute("durability")]
    public int durability { get; set; }

    [XmlAttribute("repair")]
    public int repair { get; set; }

    [XmlAttribute("preview")]
    public string preview { get; set; }

    [XmlAttribute("texture")]
    public string texture { get; set; }
}
