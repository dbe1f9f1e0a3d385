/*
 * Empty class, so its XML element, if present, maps to no data.
 */
using System.Xml.Serialization;

public class CushionConfig
{
}
