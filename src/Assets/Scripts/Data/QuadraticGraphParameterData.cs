/*
 * Quadratic graph parameters read from plist keys "a" and "b"; GetValue returns a·x² + b·x, e.g. a
 * = 1, b = 2, x = 3 gives 15.
 */
using UnityEngine;
using PelbeLor.Library.Data;

public class QuadraticGraphParameterData : IGraphParameterData
{
	public float a;
	public float b;
	public QuadraticGraphParameterData()
	{
		
	}

	public static QuadraticGraphParameterData LoadFromPlist(PList plist)
	{
		QuadraticGraphParameterData data = new QuadraticGraphParameterData();
		data.a = (float)plist["a"];
		data.b = (float)plist["b"];
		return data;
		
    }

	public float GetValue(float x)
	{
		return a * x * x + b * x;
	}
}
