/*
 * Singleton that plays effects from per-type object pools: Effect pops count objects from the
 * type's pool and plays each at the given position.
 */
using System.Collections.Generic;
using UnityEngine; 
using PelbeLor.Library;
using PelbeLor.Library.Unity; 

public class EffectManager : TMonoSingleton<EffectManager>
{
	Dictionary<EffectType, ObjectPool<IFx>> m_pool;

	public EffectManager()
	{
		
	}

	public override void Initialize()
	{
		m_pool = new Dictionary<EffectType, ObjectPool<IFx>>();
	}

	public void Effect(EffectType type, int count, Vector3 pos)
	{
		for(int i = 0; i < count; i++)
		{
			// Indexing with a type that has no entry in m_pool throws KeyNotFoundException, here
			// and in the two methods below.
			IFx fx = m_pool[type].PopObject();
			fx.Effect(pos);
		}
	}

	public void CacheEffect(EffectType type, int count)
	{
		m_pool[type].CreatePoolObject(count);
	}

	public void ClearCache(EffectType type)
	{
		m_pool[type].Clear();
	}
}
