/*
 * Exit confirmation popup. Open pauses the game through SystemManager and replays the entrance
 * tweens on four child objects. Close undoes the pause, hides the middle ad banner and hands
 * control back to whichever UI is current. The exit button quits the application, and the resume
 * button just closes the popup.
 */
using UnityEngine;
using PelbeLor;
using PelbeLor.Library.Unity;

public class UIExit : UIBase
{
    public UIExit() : base()
    {
        
    }

    public override void Initialize()
    {
        m_isInitialized = true;
    }
    
    public void Open()
    {
        checkInitialize();
        this.gameObject.SetActive(true);

        TMonoSingleton<SystemManager>.Instance.Pause();

        // Each tween is reset before it plays forward, so reopening the popup replays the entrance
        // from its start instead of staying at the end pose.
        this.transform.FindChild("CharHead").GetComponent<TweenPosition>().ResetToBeginning();
        this.transform.FindChild("CharHead").GetComponent<TweenPosition>().PlayForward();

        this.transform.FindChild("CharHand").GetComponent<TweenPosition>().ResetToBeginning();
        this.transform.FindChild("CharHand").GetComponent<TweenPosition>().PlayForward();
        
        this.transform.FindChild("CharBody").GetComponent<TweenAlpha>().ResetToBeginning();
        this.transform.FindChild("CharBody").GetComponent<TweenAlpha>().PlayForward();

        this.transform.FindChild("SPExit").GetComponent<TweenAlpha>().ResetToBeginning();
        this.transform.FindChild("SPExit").GetComponent<TweenAlpha>().PlayForward();
    }
	
    public override void Close()
    {
        this.gameObject.SetActive(false);
        
        TMonoSingleton<DRABEROAdManager>.Instance.HideAdMobMiddleBanner();
        TMonoSingleton<SystemManager>.Instance.Resume();
        // When the current UI is UIGame, its BackClose shows again the character that was hidden
        // before the popup opened.
        TMonoSingleton<UIManager>.Instance.CurrentUI.BackClose();
    }
    
    public override int GetDepth()
    {
        return 3;
    }

    #region Button
    
    public void OnClickBtExit()
    {
        TMonoSingleton<SoundManager>.Instance.PlayFx(SoundFxType.ButtonPress);
        Application.Quit();
    }
    
    public void OnClickBtResume()
    {
        TMonoSingleton<SoundManager>.Instance.PlayFx(SoundFxType.ButtonPress);
        Close();
    }
        
    #endregion
}
