/*
 * Full-screen colour fade run by a small state machine in Update. DoFadeInOut stores the timings
 * and callbacks and enters kFadeIn, which raises alpha from 0 to 1 and then calls the in-callback.
 * It then waits in kHold, lowers alpha back to 0 in kFadeOut, calls the out-callback and returns
 * to kIdle. The object is active only from kFadeIn until kIdle, so Update runs only while a fade
 * is in progress. UIGame.OnClickReSet uses the in-callback to rebuild the game while the screen is
 * fully covered.
 */
using UnityEngine;
using PelbeLor;
using PelbeLor.Library;
using PelbeLor.Library.Unity;

public class UIFade : UIBase
{
    #region Fade Value
    
    public enum State
    {
        kInvalid,
        kIdle,
        kFadeIn,
        kFadeOut,
        kHold,
    }
    
    VoidCallback m_inCallback;
    VoidCallback m_outCallback;
    UI2DSprite m_fade;
    float m_inTime;
    float m_outTime;
    float m_updateTime;
    State m_state;
    UILabel m_lbMessage;
    float m_holdTime;

    #endregion

    #region Overrided Methods
    
    public UIFade() : base()
    {
    }

    public override void Initialize()
    {
        m_state = State.kIdle;
        
        m_fade = this.transform.FindChild("Fade").GetComponent<UI2DSprite>();
        m_lbMessage = this.transform.FindChild("Fade/LbMessage").GetComponent<UILabel>();
        
        m_isInitialized = true;
    }

    /// <summary>
    /// Returns true while a fade is visible, the same answer the other panels give for a back press
    /// they have consumed.
    /// </summary>
    public override bool OnBackPressed()
    {
        if (IsActive())
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Left empty because the fade hides itself when it reaches kIdle.
    /// </summary>
    public override void Close()
    {
    }
    #endregion

    #region Public Methods

    public void Open()
    {
        TMonoSingleton<TouchManager>.Instance.UpdateLastTouchTime();
        
    }
    
    public void DoFadeInOut(Color fadeColor, float inTime, VoidCallback inCallback, float outTime, VoidCallback outCallback, float holdTime = 0, string message = "")
    {
        if (!m_isInitialized)
        {
            Initialize();
        }

        m_inTime = inTime;
        m_inCallback = inCallback;
        m_outTime = outTime;
        m_outCallback = outCallback;
        m_holdTime = holdTime;
        m_lbMessage.text = message;

        // The colour, including its alpha, is set before changeState so that kFadeIn's reset of
        // alpha to 0 is not overwritten.
        m_fade.color = fadeColor;

        // A call during a running fade starts again at alpha 0 with the new timings and callbacks.
        changeState(State.kFadeIn);
    }
    #endregion
    #region Private Methods

    void changeState(State state)
    {
        switch (state)
        {
            case State.kFadeIn:
            {
                this.gameObject.SetActive(true);
                
                m_fade.alpha = 0;
                m_updateTime = 0;
                break;
            }
            case State.kHold:
            {
                m_updateTime = 0;
                break;
            }
            case State.kFadeOut:
            {
                m_fade.alpha = 1;
                m_updateTime = 0;
                break;
            }
            case State.kIdle:
            {
                this.gameObject.SetActive(false);
                break;
            }
        }

        m_state = state;
    }
    #endregion

    #region Update And Callback

    void Update()
    {
        switch (m_state)
        {
            case State.kFadeIn:
            {
                m_updateTime += Time.deltaTime;

                // Alpha rises linearly with elapsed time: with m_inTime 0.2 and 0.05 s elapsed, it
                // is 1 - 0.15 / 0.2 = 0.25.
                m_fade.alpha = 1 - (m_inTime - m_updateTime) / m_inTime;

                if (m_updateTime > m_inTime)
                {
                    if (m_inCallback != null)
                    {
                        m_inCallback();
                    }

                    changeState(State.kHold);
                }
                break;
            }
            case State.kHold:
            {
                m_updateTime += Time.deltaTime;

                // With the default holdTime of 0, the first frame in kHold with a positive
                // deltaTime moves on to kFadeOut.
                if (m_updateTime > m_holdTime)
                {
                    changeState(State.kFadeOut);
                }
                break;
            }
            case State.kFadeOut:
            {
                m_updateTime += Time.deltaTime;

                // Mirror of the fade-in: with m_outTime 0.2 and 0.05 s elapsed, alpha is 0.15 /
                // 0.2 = 0.75.
                m_fade.alpha = (m_outTime - m_updateTime) / m_outTime;

                if (m_updateTime > m_outTime)
                {
                    if (m_outCallback != null)
                    {
                        m_outCallback();
                    }
                    
                    changeState(State.kIdle);
                }


                break;
            }
        }
    }
    #endregion


}
