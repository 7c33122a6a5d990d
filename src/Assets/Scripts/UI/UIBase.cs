/*
 * Base for UI panels with abstract Initialize and Close; OnBackPressed closes an active panel and
 * reports whether it handled the press.
 */
using UnityEngine;
using PelbeLor;

public abstract class UIBase : MonoBehaviour, IUI
{
	protected bool m_isInitialized = false;

	public abstract void Initialize();
	public abstract void Close();
	
	/// <summary>
	/// Runs Initialize while m_isInitialized is false.
	/// </summary>
	protected void checkInitialize()
	{
		if(!m_isInitialized)
			Initialize();
	}
	
	public virtual int GetDepth()
	{
		return 1;
	}
	
	public virtual void BackClose()
	{
	}
	
	public virtual bool IsActive()
	{
		return this.gameObject.activeSelf;
	}
	
	public virtual bool OnBackPressed()
	{
		if(this.IsActive())
		{
			Close();
			return true;
		}
		
		return false;
	}
}
