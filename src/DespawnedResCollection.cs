/*
 * Keeps a list of ResourceDespawed entries as XML under a despawned_resources root. Loading
 * creates the given directory, then asks Survival.LoadSaveHelper.CheckCurrentAndOld to resolve the
 * file for "data/despawnedRes", which replaces path through its out parameter. If that call
 * returns false, an empty collection is written to the resolved path before it is read. Saving
 * uses SaveWithBackup with the same relative name. Deleting removes both despawnedRes.xml and
 * despawnedResOld.xml from the persistent data folder.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using UnityEngine;

[XmlType("despawned_resources")]
public class DespawnedResCollection
{
    [XmlArray("list")]
    public List<ResourceDespawed> DespawnResource;

    static void NewTestCollections(string path)
    {
        DespawnedResCollection newColl = new DespawnedResCollection();
        // An empty list rather than null, so the written file holds an empty list element.
        newColl.DespawnResource = new List<ResourceDespawed>();
       
        XmlSerializer serializer = new XmlSerializer(typeof(DespawnedResCollection), new XmlRootAttribute("despawned_resources"));
		// The false argument overwrites any existing file.
		TextWriter textWriter = new StreamWriter(path, false);
        serializer.Serialize(textWriter, newColl);
        textWriter.Close();
    }

    public static DespawnedResCollection LoadFromPersistentData(string path)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(DespawnedResCollection), new XmlRootAttribute("despawned_resources"));
        
        DirectoryInfo dir = new DirectoryInfo(path);
        if (!dir.Exists) { dir.Create(); }  

		// After this call path holds the helper's resolved value; only the directory check above
		// used the caller's argument.
		if (!Survival.LoadSaveHelper.CheckCurrentAndOld ("data/despawnedRes", out path, serializer)) {
			NewTestCollections(path );
		}
		
		XmlReader reader = XmlReader.Create(path); 


        DespawnedResCollection result = serializer.Deserialize(reader) as DespawnedResCollection;
        reader.Close();

        return result;
    }

    public static void SaveCurrentUserDespawnedRes(DespawnedResCollection res)
    {
		Survival.LoadSaveHelper.SaveWithBackup<DespawnedResCollection> ("despawned_resources", res, "data/despawnedRes");
    }

    public static void DeleteCurrentDespawned()
    {
        FileInfo fileInfo = new FileInfo(Application.persistentDataPath+"/data/despawnedRes.xml");
        if (fileInfo.Exists)
        {
            fileInfo.Delete();
        }
		// The Old copy is deleted as well, so neither file remains.
		fileInfo = new FileInfo(Application.persistentDataPath+"/data/despawnedResOld.xml");
		if (fileInfo.Exists)
		{
			fileInfo.Delete();
		}
    }
}
