/*
 * Holds an array of audio clips; Start and Update are empty.
 */
using UnityEngine;

public class SoundBox : MonoBehaviour
{
	public AudioClip[] Sounds;

	void Start ()
	{
	
	}
	
	void Update ()
	{
	
	}
}
