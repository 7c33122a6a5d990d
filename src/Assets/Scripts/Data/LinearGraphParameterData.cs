/*
 * Linear graph parameter read from plist key "a"; GetValue returns a times x, e.g. a = 2, x = 5
 * gives 10.
 */
using UnityEngine;
using PelbeLor.Library.Data;

public class LinearGraphParameterData : IGraphParameterData
{
	public float a;
	public LinearGraphParameterData()
	{
		
	}

	public static LinearGraphParameterData LoadFromPlist(PList plist)
	{
		LinearGraphParameterData data = new LinearGraphParameterData();
		data.a = (float)plist["a"];
		return data;
		
    }

	public float GetValue(float x)
	{
		return a * x;
	}
}
