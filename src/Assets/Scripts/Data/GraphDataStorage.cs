/*
 * Holds graph definitions loaded from the "Graph" plist under the given folder, keyed by integers
 * parsed from the plist's top-level keys.
 */
using UnityEngine;
using System.Collections.Generic;
using PelbeLor.Library.Data;

public class GraphDataStorage : LogicDataStorageBase
{
	Dictionary<int, GraphData> m_graphDataDict;
	const string m_kPlistFileName = "Graph";
	
	public GraphDataStorage(string path)
	{
		Load(path + m_kPlistFileName);
	}
	
	public Dictionary<int, GraphData> GraphDataDict
	{
		get { return m_graphDataDict; }
	}
	
	public override void Load(PList plist)
	{
		m_graphDataDict = new Dictionary<int, GraphData>();

		foreach(KeyValuePair<string, object> keyValue in plist)
		{
			// A non-numeric key throws from int.Parse, and keys that parse to the same number,
			// e.g. "1" and "01", make Add throw.
			int key = int.Parse(keyValue.Key);
			m_graphDataDict.Add(key, GraphData.LoadFromPlist((PList)keyValue.Value));
		}
	}
	
}
