/*
 * Starting board width and height, both 3, kept as mutable statics.
 */
using UnityEngine;

public class LogicConstants
{
	public static int startWidth = 3;
	public static int startHeight = 3;
}
