/*
 * Loads an XML plist text asset from Unity Resources by path and hands the parsed PList to the
 * subclass's abstract Load, which fills that subclass's own storage.
 */
using System.IO;
using System.Xml;
using PelbeLor.Library.Data;

public abstract class LogicDataStorageBase : ILogicDataStorage
{
	public abstract void Load(PList plist);
	
	protected LogicDataStorageBase()
	{
		
	}

	public void Load(string path)
	{	
		UnityEngine.TextAsset textAsset = (UnityEngine.TextAsset)UnityEngine.Resources.Load(path, typeof(UnityEngine.TextAsset));
		UnityEngine.Debug.Log(path);
		var stream = new MemoryStream(textAsset.bytes);
		var settings = new XmlReaderSettings();
		// The plist DOCTYPE is allowed, but with a null resolver no external DTD is fetched.
		settings.ProhibitDtd = false;
		settings.XmlResolver = null;
		
		Load(new PelbeLor.Library.Data.PList(XmlReader.Create(stream, settings)));
	}
	
}
