/*
 * XML shapes for ad configuration: an AdDataList holds repeated AdData elements, each with an
 * index, a name and three display flags as attributes, plus repeated AdItem children that carry an
 * image and a link.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

public class AdDataList
{
    /// <summary>
    /// XmlElement on a list makes each entry appear directly as an AdData element, with no wrapping
    /// list element.
    /// </summary>
    [XmlElement("AdData")]
	public List<AdData> AdData { get; set; }
}

public class AdData
{
    [XmlAttribute("Index")]
	public int Index { get; set; }

    [XmlAttribute("Name")]
	public string Name { get; set; }

    [XmlAttribute("IsTriangle")]
	public bool IsTriangle { get; set; }

    [XmlAttribute("IsBanner")]
	public bool IsBanner { get; set; }

    [XmlAttribute("IsFull")]
	public bool IsFull { get; set; }

    [XmlElement("AdItem")]
    public List<AdItem> AdItem { get; set; }
}

public class AdItem
{
    [XmlAttribute("Index")]
	public int Index { get; set; }

    [XmlAttribute("Name")]
	public string Name { get; set; }

    [XmlAttribute("Image")]
	public string Image { get; set; }

    [XmlAttribute("Link")]
	public string Link { get; set; }
}
