/*
 * Maps each sound effect type to an AudioSource so that callers can play or stop a sound by type.
 */
using System.Collections.Generic;
using PelbeLor.Library.Unity;
using UnityEngine;

public class SoundManager : TMonoSingleton<SoundManager>
{
	Dictionary<SoundFxType, AudioSource> m_fxMap;

	/// <summary>
	/// Finds "Sound Root" and maps eight effect types to its children Fx1 to Fx8; PlayFx and StopFx
	/// depend on this map being built.
	/// </summary>
	public override void Initialize()
	{
		Transform thisTransform = GameObject.Find("Sound Root").transform;
		m_fxMap = new Dictionary<SoundFxType, AudioSource>();
		m_fxMap.Add(SoundFxType.ButtonPress, thisTransform.FindChild ("Fx1").GetComponent<AudioSource>());
		m_fxMap.Add(SoundFxType.TileMove, thisTransform.FindChild ("Fx2").GetComponent<AudioSource>());
		m_fxMap.Add(SoundFxType.Shuffle, thisTransform.FindChild ("Fx3").GetComponent<AudioSource>());
		m_fxMap.Add(SoundFxType.Success, thisTransform.FindChild ("Fx4").GetComponent<AudioSource>());
		m_fxMap.Add(SoundFxType.Bgm, thisTransform.FindChild ("Fx5").GetComponent<AudioSource>());
		m_fxMap.Add(SoundFxType.Applause, thisTransform.FindChild ("Fx6").GetComponent<AudioSource>());
		m_fxMap.Add(SoundFxType.Go, thisTransform.FindChild ("Fx7").GetComponent<AudioSource>());
		m_fxMap.Add(SoundFxType.Ready, thisTransform.FindChild ("Fx8").GetComponent<AudioSource>());
	}

	public void PlayFx(SoundFxType fxType)
	{
		// Types that are not in the map are ignored rather than raising an error.
		if(!m_fxMap.ContainsKey(fxType))
			return;

		m_fxMap[fxType].Play();
	}

	public void StopFx(SoundFxType fxType)
	{
		if(!m_fxMap.ContainsKey(fxType))
			return;

		m_fxMap[fxType].Stop ();
	}
}
