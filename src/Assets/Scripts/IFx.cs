/*
 * Contract for objects that run an effect at a Vector3 position.
 */
using UnityEngine;

public interface IFx
{
	void Effect(Vector3 pos);
}
