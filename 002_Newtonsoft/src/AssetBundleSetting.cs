/*
 * Lists ab elements, each giving an asset bundle name and an integer version as attributes.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

public class AssetBundleSetting {

    [XmlElement("ab")]
    public List<ab> abList { get; set; }
}

public class ab
{
    [XmlAttribute("name")]
    public string name { get; set; }

    [XmlAttribute("version")]
    public int version { get; set; }
}
