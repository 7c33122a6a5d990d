/*
 * Builds one graph definition from a plist entry. It reads the integer graphType, then parses the
 * nested "parameter" dictionary with the matching parameter class, so callers can evaluate it
 * through IGraphParameterData.
 */
using UnityEngine;
using PelbeLor.Library.Data;

public class GraphData
{
	public GraphType graphType;
	public IGraphParameterData parameter;
	
	public GraphData()
	{
		
	}
	
	public static GraphData LoadFromPlist(PList plist)
	{
		GraphData data = new GraphData();
		data.graphType = (GraphType)(int)plist["graphType"];
		
		// A graphType matching none of these three cases leaves parameter null.
		switch(data.graphType)
		{
			case GraphType.kLinear:
				data.parameter = LinearGraphParameterData.LoadFromPlist((PList)plist["parameter"]);
				break;
			case GraphType.kQuadratic:
				data.parameter = QuadraticGraphParameterData.LoadFromPlist((PList)plist["parameter"]);
				break;
			case GraphType.KPow:
				data.parameter = PowGraphParameterData.LoadFromPlist((PList)plist["parameter"]);
				break;
		}
		return data;
	}
}
