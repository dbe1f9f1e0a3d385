/*
 * List of GRItem elements, each carrying time and amount integer attributes.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

public class GoldRefill 
{
    [XmlElement("GRItem")]
    public List<GRItem> GRItem { get; set; }
}

public class GRItem
{
    [XmlAttribute("time")]
    public int time { get; set;}

    [XmlAttribute("amount")]
    public int amount { get; set;}
}
