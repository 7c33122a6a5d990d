/*
 * Singleton that, on Initialize, builds the string bag and graph storages from the "LogicData/"
 * resources folder. StringBagStorage reads DatabasePath back through this singleton's Instance
 * while it is being constructed, so Instance must already resolve to this object.
 */
using UnityEngine;
using PelbeLor.Library.Unity;

public class LogicDataManager : TMonoSingleton<LogicDataManager>
{
	const string m_kDatabasePath = "LogicData/";
	StringBagStorage m_stringBagStorage;
	GraphDataStorage m_graphDataStorage;

	public LogicDataManager()
	{
		
	}

	public string DatabasePath
	{
		get { return m_kDatabasePath; }
	}
	
	public StringBagStorage StringBagStorage
	{
		get { return m_stringBagStorage; }
	}
    
	public GraphDataStorage GraphDataStorage
	{
		get { return m_graphDataStorage; }
	}
    
	public override void Initialize()
	{
		Load(m_kDatabasePath);
	}
	
	public void Load(string path)
	{
		m_stringBagStorage = new StringBagStorage(path);
		m_graphDataStorage = new GraphDataStorage(path);
	}
}
