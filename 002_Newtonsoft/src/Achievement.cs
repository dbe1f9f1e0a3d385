/*
 * Maps achievement XML: repeated AItem elements, each tagged with an AchieveType attribute and
 * holding repeated ALevel elements that give a level, target, reward amount and reward type as
 * attributes.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

public class AchievementList
{
    [XmlElement("AItem")]
    public List<AItem> AItem { get; set; }
}

public class AItem
{
    [XmlElement("ALevel")]
    public List<ALevel> ALevel { get; set;}

    [XmlAttribute("AchieveType")]
    public AchieveType AchieveType { get; set; }
}

public class ALevel
{
    [XmlAttribute("Level")]
    public int Level { get; set; }

    [XmlAttribute("Target")]
    public int Target { get; set; }

    [XmlAttribute("Reward")]
    public int Reward { get; set; }

    /// <summary>
    /// Read from the XML attribute named PropertyType, not RewardType.
    /// </summary>
    [XmlAttribute("PropertyType")]
    public PropertyType RewardType { get; set; }
}
