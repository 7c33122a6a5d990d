/*
 * Settings pop-up drawn at depth 2. Open shows it and sets the sound on/off button pair to match
 * OptionManager's sound flag; each of those buttons toggles the flag and swaps which one is
 * visible. Other buttons restore purchases through PurchaseManager, close the panel, or open the
 * how-to-play screen while a TouchDisabled overlay blocks this panel.
 */
using UnityEngine;
using PelbeLor;
using PelbeLor.Library.Unity;
using System.Security;

public class UISetting : UIBase 
{
	private GameObject m_btSoundOn;
	private GameObject m_btSoundOff;
    private GameObject m_btTouchDisabled;

    public UISetting() { }
    
	public override void Initialize()
	{
		m_btSoundOn = transform.FindChild("BtSoundOn").gameObject;
		m_btSoundOff = transform.FindChild("BtSoundOff").gameObject;
        m_btTouchDisabled = transform.FindChild("TouchDisabled").gameObject;

		m_isInitialized = true;
	}

	public void Open()
	{
		checkInitialize();
		gameObject.SetActive(true);

		// Only one of the two sound buttons is visible at a time, and it mirrors the current flag.
		if ( TMonoSingleton<OptionManager>.Instance.SoundEnable ) 
		{
			m_btSoundOn.SetActive(true);
			m_btSoundOff.SetActive(false);
		}
		else 
		{
			m_btSoundOn.SetActive(false);
			m_btSoundOff.SetActive(true);
		}
	}

	public override void Close()
	{
		gameObject.SetActive(false);
	}

    public override int GetDepth()
    {
        return 2;
    }

	/// <summary>
	/// The visible On button means sound is enabled, so toggling here turns it off and shows the
	/// Off button.
	/// </summary>
	public void OnClickSoundOn()
	{
        TMonoSingleton<SoundManager>.Instance.PlayFx(SoundFxType.ButtonPress);
		TMonoSingleton<OptionManager>.Instance.ToggleSound();
		m_btSoundOn.SetActive(false);
		m_btSoundOff.SetActive(true);
	}
	
	public void OnClickSoundOff()
	{
		m_btSoundOn.SetActive(true);
		m_btSoundOff.SetActive(false);
        TMonoSingleton<SoundManager>.Instance.PlayFx(SoundFxType.ButtonPress);
		TMonoSingleton<OptionManager>.Instance.ToggleSound();
	}

	public void OnClickReStore()
	{
        TMonoSingleton<SoundManager>.Instance.PlayFx(SoundFxType.ButtonPress);
		TMonoSingleton<PurchaseManager>.Instance.Restore();
	}

	public void OnClickClose()
	{
        TMonoSingleton<SoundManager>.Instance.PlayFx(SoundFxType.ButtonPress);
		Close();
	}

    /// <summary>
    /// Blocks touches on this panel while how-to-play is open; SetTouchEnable(true) removes the
    /// block.
    /// </summary>
    public void OnClickHowToPlay()
    {
        TMonoSingleton<UIManager>.Instance.UIHowToPlay.Open();
        SetTouchEnable(false);
    }

	public void SetTouchEnable( bool _isEnable )
	{
        // False shows the blocking overlay and true hides it.
        m_btTouchDisabled.SetActive(!_isEnable);
	}

	public override bool OnBackPressed()
	{
		return base.OnBackPressed();
	}

}
