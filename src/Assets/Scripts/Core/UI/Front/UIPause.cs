/*
 * Pause overlay: opening it shows the panel, pauses the game through SystemManager, sets the
 * no-touch ad flag and replays four intro tweens; closing it hides the panel and middle banner,
 * resumes, and calls BackClose on UIManager's CurrentUI.
 */
using UnityEngine;

using PelbeLor;
using PelbeLor.Library.Unity;
using PelbeLor.Library.Native;
using PelbeLor.Library.Patterns;

/// <summary>
/// UI pause.
/// </summary>
public class UIPause : UIBase
{
	/// <summary>
	/// Initialize this instance.
	/// </summary>
	public override void Initialize()
	{
		m_isInitialized = true;
	}

	/// <summary>
	/// Open this instance.
	/// </summary>
	public void Open()
	{
		checkInitialize();

		gameObject.SetActive(true);
		PelbeLor.Library.Unity.TMonoSingleton<SystemManager>.Instance.Pause();

		PelbeLor.Library.Unity.TMonoSingleton<DRABEROAdManager>.Instance.IsNoTouchAdsEnable = true;

		// Resetting before each PlayForward makes every reopen replay the tween from its start
		// instead of leaving it at its end state.
		transform.FindChild("CharHead").GetComponent<TweenPosition>().ResetToBeginning();
		transform.FindChild("CharHead").GetComponent<TweenPosition>().PlayForward();

		transform.FindChild("CharHand").GetComponent<TweenPosition>().ResetToBeginning();
		transform.FindChild("CharHand").GetComponent<TweenPosition>().PlayForward();

		transform.FindChild("CharBody").GetComponent<TweenAlpha>().ResetToBeginning();
		transform.FindChild("CharBody").GetComponent<TweenAlpha>().PlayForward();

		transform.FindChild("SpPause").GetComponent<TweenAlpha>().ResetToBeginning();
		transform.FindChild("SpPause").GetComponent<TweenAlpha>().PlayForward();
	}

	/// <summary>
	/// Close this instance.
	/// </summary>
	public override void Close()
	{
		gameObject.SetActive(false);
		PelbeLor.Library.Unity.TMonoSingleton<DRABEROAdManager>.Instance.HideAdMobMiddleBanner();
		PelbeLor.Library.Unity.TMonoSingleton<SystemManager>.Instance.Resume();
		// UIManager.CurrentUI must already be set here, as it is used without a null check.
		UIManager.Instance.CurrentUI.BackClose();
	}

	public override int GetDepth()
	{
		// UIManager sorts its list by descending depth, and back presses go through that list in
		// order.
		return 3;
	}

	public void OnMenuButton()
	{
		Close();
		
		SoundManager.Instance.PlayFx(SoundFxType.ButtonPress);
		// Close above has already called BackClose on this same CurrentUI; this then closes it.
		UIManager.Instance.CurrentUI.Close();
		GameManager.Instance.Stop();
		
		PelbeLor.Library.Unity.TMonoSingleton<DRABEROAdManager>.Instance.IsNoTouchAdsEnable = true;
		PelbeLor.Library.Unity.TMonoSingleton<DRABEROAdManager>.Instance.ShowAdMobInterstisial(true);
	}

	/// <summary>
	/// Raises the click bt resume event.
	/// </summary>
	public void OnClickBtResume()
	{
		Close();
		
		SoundManager.Instance.PlayFx(SoundFxType.ButtonPress);
		
		PelbeLor.Library.Unity.TMonoSingleton<DRABEROAdManager>.Instance.IsNoTouchAdsEnable = false;
	}

	/// <summary>
	/// Raises the back pressed event.
	/// </summary>
	public override bool OnBackPressed()
	{
		// Returning true stops UIManager from passing the back press to later panels.
		if (IsActive())
		{
			OnClickBtResume();
			return true;
		}
		return false;
	}
}
