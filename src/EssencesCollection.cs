/*
 * Root of the essences XML. It loads the collection from a Resources text asset and exposes its
 * entries as a new list. It can also write a one-entry sample collection of the same XML shape to
 * persistent storage.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

[XmlType("essences_collection")]
public class EssencesCollection  
{
    [XmlElement("essences")]
    public Essences[] Essences;

    public static EssencesCollection LoadFromTextAsset(string path)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(EssencesCollection),
            new XmlRootAttribute("essences_collection"));

        // Resources.Load returns null when no text asset exists at the path, and the next line
        // then throws NullReferenceException.
        TextAsset _textAsset = Resources.Load<TextAsset>(path);
        var reader = new StringReader(_textAsset.text);
        return serializer.Deserialize(reader) as EssencesCollection;
    }

    public List<Essences> GetEssences()
    {
        // Each call builds a fresh list, so callers can change it without changing the array; the
        // Essences objects themselves are shared.
        List<Essences> result = new List<Essences>();
        foreach (Essences e in Essences)
        {
            result.Add(e);
        }
        return result;
    }

    private static void NewTestCollections(string path)
    {
        EssencesCollection _collection = new EssencesCollection();
        _collection.Essences = new Essences[1];
        EssencesSource[] _source = new EssencesSource[] { 
            new EssencesSource() {Name =  EssenceSourceEnum.shop, Awards = new EssencesAwards[2] } 
        };
        _source[0].Awards[0] = new EssencesAwards() { Name = "AwardsName1", CountIssued = 2, CountRequired = 2 };
        _source[0].Awards[1] = new EssencesAwards() { Name = "AwardsName1", CountIssued = 1, CountRequired = 1 };
        _collection.Essences[0] = new Essences() { Name = "EssencesName1", Source = _source };

        XmlSerializer serializer = new XmlSerializer(typeof(EssencesCollection),
            new XmlRootAttribute("essences_collection"));
        // Both paths are built by plain string concatenation onto persistentDataPath, with no
        // separator added.
        var directory = new DirectoryInfo(Application.persistentDataPath + "essencesdata");

        if (!directory.Exists)
        {
            directory.Create();
        }
        TextWriter writer = new StreamWriter(Application.persistentDataPath + "essences" + path, false);
        serializer.Serialize(writer, _collection);
        writer.Close();
    }

}

[XmlType("source")]
public class EssencesSource
{
    /// <summary>
    /// The default none lets a source apply to every purchase source in GetAwards.
    /// </summary>
    [XmlAttribute("name")]
    public EssenceSourceEnum Name = EssenceSourceEnum.none;

    [XmlElement("awards")]
    public EssencesAwards[] Awards;
}
