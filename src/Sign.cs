using System.Xml.Serialization;

namespace M_UgariticAlphabet;

// One key of the keyboard: a letter of the alphabet (signs.xml) or a special key.
public class Sign
{
    [XmlAttribute] public int keyPos { get; set; }
    [XmlAttribute] public string sign { get; set; }
    [XmlAttribute] public string ar { get; set; }
    [XmlAttribute] public string lt { get; set; }
    [XmlAttribute] public string nameAr { get; set; }
    [XmlAttribute] public string nameLt { get; set; }
}
