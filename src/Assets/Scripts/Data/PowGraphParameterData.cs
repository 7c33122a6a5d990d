/*
 * Power graph parameter read from plist key "a"; GetValue returns a to the power x − 1, e.g. a =
 * 2, x = 4 gives 8.
 */
using UnityEngine;
using PelbeLor.Library.Data;

public class PowGraphParameterData : IGraphParameterData
{
	public float a;
	public PowGraphParameterData()
	{
		
	}

	public static PowGraphParameterData LoadFromPlist(PList plist)
	{
		PowGraphParameterData data = new PowGraphParameterData();
		data.a = (float)plist["a"];
		return data;
		
    }
	
	public float GetValue(float x)
	{
		return Mathf.Pow(a, x - 1);
	}
}
