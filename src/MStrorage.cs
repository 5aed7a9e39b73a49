using System.Xml.Serialization;

namespace M_UgariticAlphabet;

public static class MStrorage
{
    // Reads an embedded resource of the app's assembly and deserializes its XML.
    public static Task<T> GetEmbeddedXML<T>(string name)
    {
        using var stream = typeof(MStrorage).Assembly.GetManifestResourceStream(name);
        return Task.FromResult((T)new XmlSerializer(typeof(T)).Deserialize(stream));
    }
}
