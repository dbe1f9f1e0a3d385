/*
 * Store catalogue: lowercase storeItem elements, each with an id, Name_CN, Name_EN, a
 * PropertyType, a price, and model, preview and texture strings.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

public class StoreItemList
{
    [XmlElement("storeItem")]
    public List<StoreItem> Item { get; set;}
}

public class StoreItem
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

    [XmlAttribute("PropertyType")]
    public PropertyType PropertyType { get; set; }

    [XmlAttribute("price")]
    public int price { get; set; }

    [XmlAttribute("model")]
    public string model { get; set; }

    [XmlAttribute("preview")]
    public string preview { get; set; }

    [XmlAttribute("texture")]
    public string texture { get; set; }
}
