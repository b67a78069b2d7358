using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

// The news the game ships (data/news): <news_collection shelf_life="seconds"><news .../>...</news_collection>.
// A news item older than shelf_life seconds no longer counts as new.
[XmlType("news_collection")]
public class NewsCollection
{
	[XmlAttribute("shelf_life")]
	public int Shelf_life = 7 * 24 * 60 * 60;

	[XmlElement("news")]
	public News[] NewsList = new News[0];

	public static NewsCollection LoadFromTextAsset(string path)
	{
		var asset = Resources.Load<TextAsset>(path);
		if (asset == null)
		{
			MyDebug.LogError("NewsCollection: no data at " + path);
			return new NewsCollection();
		}
		var serializer = new XmlSerializer(typeof(NewsCollection), new XmlRootAttribute("news_collection"));
		return serializer.Deserialize(new StringReader(asset.text)) as NewsCollection;
	}

	public List<News> GetNews()
	{
		return NewsList == null ? new List<News>() : new List<News>(NewsList);
	}
}
