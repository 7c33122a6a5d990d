/*
 * Paged how-to-play panel. Open always starts on the first page; each OnClickNext moves through
 * kFirst, kSecond and kEnd and then closes the panel, and StateEvent shows exactly one page set
 * per state. While the panel is open, UpdateTouch refreshes TouchManager's last touch time every
 * 15 seconds. Chartboost interstitial open and close callbacks show and hide a panel that blocks
 * touches.
 */
using UnityEngine;
using PelbeLor;
using PelbeLor.Library.Unity;

public class UIHowToPlay : UIBase
{
    #region Value

    enum HowToState
    {
        kFirst,
        kSecond,
        kEnd,
        kClose,
    }
    GameObject m_startPageSet;
    GameObject m_endPageSet;
    GameObject m_secondPageSet;
    GameObject m_touchDisabled;
    HowToState m_state;

    #endregion

    #region Overrided Methods

    public UIHowToPlay() : base()
    {
    }

    public override void Initialize()
    {
        m_touchDisabled = this.transform.FindChild("TouchDisabledPanel").gameObject;
        m_touchDisabled.SetActive(false);

        m_startPageSet = this.transform.FindChild("StartPageSet").gameObject;
        m_endPageSet = this.transform.FindChild("EndPageSet").gameObject;
        m_secondPageSet = this.transform.FindChild("SecondPageSet").gameObject;

        // Registers the interstitial callbacks each time Initialize runs, so the blocking panel
        // follows ads shown while this panel is alive.
        TMonoSingleton<DRABEROAdManager>.Instance.ChartShowInterstitialOpenFunc(OepnTouchDisabled);
        TMonoSingleton<DRABEROAdManager>.Instance.ChartShowInterstitialCloseFunc(CloseTouchDisabled);

        m_isInitialized = true;
        m_state = HowToState.kFirst;
    }
    
    public void Open()
    {
        checkInitialize();
        this.gameObject.SetActive(true);

        m_state = HowToState.kFirst;
        m_startPageSet.SetActive(true);
        m_endPageSet.SetActive(false);
        m_secondPageSet.SetActive(false);

        UpdateTouch();
    }

    /// <summary>
    /// Reschedules itself with Invoke every 15 seconds while the panel is active. The first check
    /// after the panel is hidden ends the chain without scheduling again.
    /// </summary>
    public void UpdateTouch()
    {
        if(IsActive())
        {
            TMonoSingleton<TouchManager>.Instance.UpdateLastTouchTime();
            Invoke("UpdateTouch", 15);
        }
    }
	
    public override void Close()
    {
        this.gameObject.SetActive(false);
        // When this panel was opened from the settings screen, closing it gives touch back to that
        // screen.
        if (TMonoSingleton<UIManager>.Instance.UISetting.IsActive())
        {
            TMonoSingleton<UIManager>.Instance.UISetting.SetTouchEnable(true);
        }
    }
    
    public override int GetDepth()
    {
        return 3;
    }
       
    #endregion

    #region Public Methods

    public void OnClickNext()
    {
        TMonoSingleton<SoundManager>.Instance.PlayFx(SoundFxType.ButtonPress);
        // Steps the enum forward by one. The clamp keeps further taps at kClose, where StateEvent
        // calls Close again.
        m_state += 1;
        if(m_state > HowToState.kClose)
        {
            m_state = HowToState.kClose;
        }

        StateEvent();
        Debug.Log(m_state);
    }

    public void StateEvent()
    {
        switch(m_state)
        {
            case HowToState.kFirst:
                m_startPageSet.SetActive(true);
                m_secondPageSet.SetActive(false);
                m_endPageSet.SetActive(false);
            break;
            case HowToState.kSecond:
                m_startPageSet.SetActive(false);
                m_secondPageSet.SetActive(true);
                m_endPageSet.SetActive(false);
            break;
            case HowToState.kEnd:
                m_startPageSet.SetActive(false);
                m_secondPageSet.SetActive(false);
                m_endPageSet.SetActive(true);
            break;
            case HowToState.kClose:
                Close();
            break;
        }
    }

    /// <summary>
    /// Receives the ad location from Chartboost but only toggles the blocking panel;
    /// OepnTouchDisabled is its counterpart.
    /// </summary>
    public void CloseTouchDisabled(ChartboostSDK.CBLocation location)
    {
        m_touchDisabled.SetActive(false);
    }

    public void OepnTouchDisabled(ChartboostSDK.CBLocation location)
    {
        m_touchDisabled.SetActive(true);
    }

    public override bool OnBackPressed()
    {
        return base.OnBackPressed();
    }

    public void OnDrag(Vector2 delta)
    {
        Debug.Log(delta);
    }

    
    #endregion

}
