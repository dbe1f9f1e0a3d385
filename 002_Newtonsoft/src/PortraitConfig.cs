/*
 * Holds one integer, read from a Count child element.
 */
using System.Xml.Serialization;

public class PortraitConfig
{
    [XmlElement("Count")]
    public int Count{ get; set;}
}
