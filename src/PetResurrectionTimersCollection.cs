/*
 * Stores pet resurrection timers, each a dino name with a time, as XML. LoadFromPersistentData
 * creates the folder and an empty file when either is missing, then deserialises it. SaveTimers
 * overwrites, and DeleteCurrentTimers removes, the file under persistentDataPath/data.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

[XmlType("pet_ressurection_timer")]
public class PetRessurectionTimer {
    /// <summary>
    /// EndTime is written under the attribute name start_time, so stored files must use that name.
    /// </summary>
    [XmlAttribute("start_time")]
    public System.DateTime EndTime;

    [XmlAttribute("dino_name")]
    public string DinoName;
}

[XmlType("pet_resurrection_timers_collection")]
public class PetResurrectionTimersCollection {
    [XmlArray("collection")]
    public List<List<PetRessurectionTimer>> Timers;

    /// <summary>
    /// Writes a collection with Timers unset, giving the first load a valid root element to read.
    /// </summary>
    static private void NewTestCollections(string path) {
        PetResurrectionTimersCollection coll = new PetResurrectionTimersCollection();

        XmlSerializer serializer = new XmlSerializer(typeof(PetResurrectionTimersCollection), new XmlRootAttribute("pet_resurrection_timers_collection"));
        TextWriter writer = new StreamWriter(path + "/petResTimers.xml", false);
        serializer.Serialize(writer, coll);
        writer.Close();
    }

    static public PetResurrectionTimersCollection LoadFromPersistentData(string path) {
        DirectoryInfo info = new DirectoryInfo(path);
        if (!info.Exists) {
            info.Create();
        }
        FileInfo fileInfo = new FileInfo(path + "/petResTimers.xml");
        if (!fileInfo.Exists) {
            NewTestCollections(path);
        }
        XmlSerializer serializer = new XmlSerializer(typeof(PetResurrectionTimersCollection), new XmlRootAttribute("pet_resurrection_timers_collection"));

        XmlReader reader = XmlReader.Create(path + "/petResTimers.xml");

        // Malformed XML makes Deserialize throw; the as cast yields null if the result is not this
        // type.
        PetResurrectionTimersCollection offers = serializer.Deserialize(reader) as PetResurrectionTimersCollection;
        reader.Close();
        return offers;
    }

    public static void SaveTimers(PetResurrectionTimersCollection offers) {
        XmlSerializer serializer = new XmlSerializer(typeof(PetResurrectionTimersCollection), new XmlRootAttribute("pet_resurrection_timers_collection"));

        // The file is overwritten, not appended to.
        TextWriter writer = new StreamWriter(Application.persistentDataPath + "/data/petResTimers.xml");
        serializer.Serialize(writer, offers);
        writer.Close();
    }

    public static void DeleteCurrentTimers() {
        var path = Application.persistentDataPath + "/data/petResTimers.xml";
        //If our file exists  
        if (File.Exists(path)) {
            //Delete it
            File.Delete(path);
        }
    }    
}
