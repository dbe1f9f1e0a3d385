/*
 * Root object for the main config XML. Each section is a child element deserialized into its own
 * type, and a missing element leaves its property null.
 */
using System.Xml.Serialization;

public class XmlConfig
{
    [XmlElement("AchievementList")]
    public AchievementList AchievementList { get; set; }

    [XmlElement("ExpList")]
    public ExpList ExpList { get; set; }

    [XmlElement("Daily")]
    public Daily Daily { get; set; }

    [XmlElement("GoldRefill")]
    public GoldRefill GoldRefill { get; set; }

    [XmlElement("HiLo")]
    public HiLo HiLo { get; set; }

    /// <summary>
    /// The Slot element maps to the SlotBonus type.
    /// </summary>
    [XmlElement("Slot")]
    public SlotBonus Slot { get; set; }

    [XmlElement("Common")]
    public Common Common { get; set; }
}
