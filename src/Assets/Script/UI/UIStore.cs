/*
 * Store pop-up at depth 2 with no cached children. Its buttons request the "swaptiles" product or
 * the no-ads purchase from PurchaseManager and play the click sound, and closing just hides the
 * object.
 */
using UnityEngine;
using PelbeLor;
using PelbeLor.Library.Unity;

public class UIStore : UIBase 
{
    public UIStore() { }
    
	public override void Initialize()
	{
		m_isInitialized = true;
	}

	public void Open()
	{
		checkInitialize();
		gameObject.SetActive(true);
	}

	public override void Close()
	{
		gameObject.SetActive(false);
	}

    public override int GetDepth()
    {
        return 2;
    }

	public void OnClickChange()
	{
		TMonoSingleton<PurchaseManager>.Instance.Purchase("swaptiles");
        TMonoSingleton<SoundManager>.Instance.PlayFx(SoundFxType.ButtonPress);
	}
    public void OnClickNoAds()
    {
		TMonoSingleton<PurchaseManager>.Instance.PurchaseNoAds();
        TMonoSingleton<SoundManager>.Instance.PlayFx(SoundFxType.ButtonPress);
    }
	public void OnClickClose()
	{
        TMonoSingleton<SoundManager>.Instance.PlayFx(SoundFxType.ButtonPress);
		Close();
	}

	/// <summary>
	/// Back handling is left entirely to UIBase.
	/// </summary>
	public override bool OnBackPressed()
	{
		return base.OnBackPressed();
	}
}
