using System.IO;
using System.Xml.Serialization;
using UnityEngine;

// Test switches of a build (data/test): <test><DAILY_REWARD>true</DAILY_REWARD></test>. With
// DAILY_REWARD the daily reward runs on its short test intervals.
[XmlType("test")]
public class TestCollection
{
	public bool DAILY_REWARD;

	public static TestCollection LoadFromTextAsset(string path)
	{
		var asset = Resources.Load<TextAsset>(path);
		if (asset == null)
			return new TestCollection();
		var serializer = new XmlSerializer(typeof(TestCollection), new XmlRootAttribute("test"));
		return serializer.Deserialize(new StringReader(asset.text)) as TestCollection;
	}
}
