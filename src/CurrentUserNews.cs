/*
 * Stores a list of News items as XML under a "current_user_news" root in a file named
 * currentNews.xml. LoadFromPersistentData creates the given folder if needed. If the file is
 * missing, it first writes an empty collection, so the reader always has a file to read.
 * SaveCurrentUserNews and DeleteCurrentNews build their path from Application.persistentDataPath
 * plus "/data" and ignore the loader's argument, so all three reach the same file only when
 * callers load from that folder.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using UnityEngine;

[XmlType("current_user_news")]
public class CurrentUserNews 
{
    [XmlArray("current_news")]
    public News[] CurrentNews;

    public static CurrentUserNews LoadFromPersistentData(string path)
    {
        DirectoryInfo dir = new DirectoryInfo(path);
        if (!dir.Exists) { dir.Create(); }

        FileInfo info = new FileInfo(path + "/currentNews.xml");

        // An existing file is left untouched; only a missing one is replaced by an empty
        // collection.
        if (!info.Exists){ NewTestCollections(path);}

        XmlSerializer serializer = new XmlSerializer(typeof(CurrentUserNews), new XmlRootAttribute("current_user_news"));
        XmlReader reader = XmlReader.Create(path + "/currentNews.xml");
        CurrentUserNews result = serializer.Deserialize(reader) as CurrentUserNews;
        reader.Close();

        return result;
    }

    public List<News> GetNews()
    {
        List<News> news_out = new List<News>();
        // The new list holds the same elements, but adding to or removing from it does not change
        // the CurrentNews array.
        foreach (var new_news in CurrentNews)
        {
            news_out.Add(new_news);
        }
        return news_out;
    }

    public static void SaveCurrentUserNews(CurrentUserNews offers)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(CurrentUserNews), new XmlRootAttribute("current_user_news"));
        TextWriter textWriter = new StreamWriter(Application.persistentDataPath + "/data/currentNews.xml");
        serializer.Serialize(textWriter, offers);
        textWriter.Close();
    }

    private static void NewTestCollections(string path)
    {
        CurrentUserNews newOffersNew = new CurrentUserNews();
        // An empty array rather than null, so the serializer writes an empty current_news element.
        newOffersNew.CurrentNews = new News[0];

        XmlSerializer serializer = new XmlSerializer(typeof(CurrentUserNews), new XmlRootAttribute("current_user_news"));
        // The false argument overwrites any existing file instead of appending to it.
        TextWriter textWriter = new StreamWriter(path + "/currentNews.xml", false);
        serializer.Serialize(textWriter, newOffersNew);
        textWriter.Close();
    }

    public static void DeleteCurrentNews()
    {
        FileInfo fileInfo = new FileInfo(Application.persistentDataPath + "/data/currentNews.xml");
        if (fileInfo.Exists)
        {
            fileInfo.Delete();
        }
    }
}
