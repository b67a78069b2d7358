/*
 * Keeps a list of purchases, each a product name with a receipt and an issued flag, in a binary
 * file under persistentDataPath. Each static helper loads the file, works on the list and saves
 * again if it changed, so every call sees what is on disk. Reading back goes through a binder that
 * accepts only the purchase types.
 */
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;
using UnityEngine;

[System.Serializable]
public class IAPData
{
	private const	string	 		SAVE_PREFIX = "IAPDataInfo";
	
	private static string 	path { get { return string.Format("{0}/{1}.bin", Application.persistentDataPath, SAVE_PREFIX); } }

	public List<IAPDataInfo> buyList = new List<IAPDataInfo>();

	public void Save()
	{
		var data = ObjectToByteArray(this);
		SaveData(path, data);
	}

	public static IAPData Load()
	{
		var data = LoadByte(path);
		if (data != null)
			return ByteArrayObjectTo(data);

		return new IAPData();
	}

	public static void Clear()
	{
		 if(File.Exists(path))
	        File.Delete(path);

		Load().buyList.Clear();
	}

	public static void Add(string productName, string receipt)
	{
		IAPData iap     = IAPData.Load();
		iap.AddProduct(productName, receipt);
		iap.Save();
	}

	public void AddProduct(string productName, string receipt)
	{
		// Null or empty receipts are never recorded.
		if(receipt == null || receipt == string.Empty)
           return;

		// An entry counts as a duplicate only if both the name and the receipt match, so the same
		// product bought with two receipts gives two entries.
		var info = buyList.Find(match => { return match.productName.CompareTo(productName) == 0 && match.receipt.CompareTo(receipt) == 0; });
		if(info == null)
		{
			buyList.Add(new IAPDataInfo(productName, receipt));
		}
	}

	public static bool Status(string productName)
	{
		var iap     = IAPData.Load();
		return iap.GetStatus(productName);
	}

	public bool GetStatus(string productName)
	{
		// True if any entry has this product name, whatever its receipt or issued flag.
		var info = buyList.Find(match => { return match.productName.CompareTo(productName) == 0; });
		return info != null;
	}

	public static bool Issue(string receipt)
	{
		var iap     = IAPData.Load();
		return iap.IssuePurchase(receipt);
	}

	public bool IssuePurchase(string receipt)
	{
		// A receipt that is not in the list returns true, the same as an issued one.
		var info = buyList.Find(match => { return match.receipt.CompareTo(receipt) == 0; });
		if(info == null)
			return true;

		return info.isIssued;
	}

	public static void IssueSet(string receipt, bool isIssued)
	{
		var iap     = IAPData.Load();
		iap.IssuePurchaseSet(receipt, isIssued);
		iap.Save();
	}

	public void IssuePurchaseSet(string receipt, bool isIssued)
	{
		// An unknown receipt changes nothing, so the save that follows writes the list back
		// unchanged.
		var info = buyList.Find(match => { return match.receipt.CompareTo(receipt) == 0; });
		if(info != null)
			info.isIssued = isIssued;
	}
	
	static void SaveData(string path, byte[] data)
	{
        try
        {
            // FileMode.Create replaces any earlier file completely.
            using (FileStream stream = new FileStream(path, FileMode.Create))
            {
                BinaryWriter writer = new BinaryWriter(stream);
                writer.Write(data);
                writer.Close();
            }
        }
        catch
        {
            // Write failures are passed to WorldEvents instead of being thrown, so the data kept
            // in memory is not lost.
            WorldEvents.SaveToDiskError();
        } 
	}

	static byte[] LoadByte(string path)
    {
        if (File.Exists(path) == false)
           return null;

        return File.ReadAllBytes(path);
	}

	static byte[] ObjectToByteArray(IAPData obj)
    {
        if(obj == null)
           return null;

		BinaryFormatter bf    = new BinaryFormatter();
		byte[] arrBytes;
		using(var ms = new MemoryStream())
		{
			bf.Serialize(ms, obj);
			arrBytes = ms.ToArray();
		}

		return arrBytes;
	}

	static IAPData ByteArrayObjectTo(byte[] arrBytes)
	{
		// An empty file gives a null here, and Load then returns that null and not a new object.
		if(arrBytes == null || arrBytes.Length == 0)
           return null;

		MemoryStream memStream      = new MemoryStream();
		BinaryFormatter binFormatter= new BinaryFormatter();
		binFormatter.Binder         = new IAPDataBinder();

		memStream.Write(arrBytes, 0, arrBytes.Length);
		memStream.Seek(0, System.IO.SeekOrigin.Begin);

		return (IAPData) binFormatter.Deserialize(memStream);
	}

	sealed class IAPDataBinder : SerializationBinder
	{
		static readonly System.Type[] allowedTypes = { typeof(IAPData), typeof(IAPDataInfo), typeof(List<IAPDataInfo>), typeof(IAPDataInfo[]) };

		public override System.Type BindToType(string assemblyName, string typeName)
		{
			// The type is found from its full name and assembly name, then checked against the
			// allowed list; anything else stops the read with an exception.
			var type = System.Type.GetType(string.Format("{0}, {1}", typeName, assemblyName));
			if (type == null || System.Array.IndexOf(allowedTypes, type) < 0)
				throw new SerializationException("Unexpected type in purchase data: " + typeName);
			return type;
		}
	}
}

[System.Serializable]
public class IAPDataInfo
{
	public string productName 	= string.Empty;
	public string receipt 		= string.Empty;
	public bool isIssued;

	/// <summary>
	/// New entries start unissued until IssuePurchaseSet marks them.
	/// </summary>
	public IAPDataInfo(string productName, string receipt)
	{
		this.productName 	= productName;
		this.receipt 		= receipt;
		this.isIssued 		= false;
	}
}
