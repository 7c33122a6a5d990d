using UnityEngine;

using PelbeLor;
using PelbeLor.Library.Unity;
using PelbeLor.Library.Native;
using PelbeLor.Library.Patterns;

/// <summary>
/// UI mode.
/// </summary>
public class UIMode : UIBase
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

		// Leaving challenge off here means a plain mode pick never carries over a challenge flag
		// from an earlier run; OnClickChallenge turns it back on.
		GameManager.Instance.IsChallenge = false;
		// This screen becomes CurrentUI, so UIPause.Close will call BackClose on it.
		UIManager.Instance.CurrentUI = this;
		gameObject.SetActive(true);
	}

	/// <summary>
	/// Backs the close.
	/// </summary>
	public override void BackClose()
	{
		// UIPause.Close reaches this through CurrentUI, so closing the pause panel shows the exit
		// objects.
		transform.FindChild("Panel/SetExitObjects").gameObject.SetActive(true);
	}

	/// <summary>
	/// Raises the back pressed event.
	/// </summary>
	public override bool OnBackPressed()
	{
		if (IsActive())
		{
			Close();
			GameManager.Instance.Clear();
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Close this instance.
	/// </summary>
	public override void Close()
    {
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Raises the button back event.
	/// </summary>
	public void OnButtonBack()
    {
		Close();
		
		SoundManager.Instance.PlayFx(SoundFxType.ButtonPress);
		GameManager.Instance.Clear();
	}

	/// <summary>
	/// Raises the click challenge event.
	/// </summary>
	public void OnClickChallenge()
	{
		GameManager.Instance.IsChallenge = true;
		GameManager.Instance.IsChallengeContinue = true;
		SoundManager.Instance.PlayFx(SoundFxType.ButtonPress);
		// Challenge uses mode 3, and every field is set before ModeSelected runs.
		GameManager.Instance.m_mode = 3;
		GameManager.Instance.ResetChallengeValue ();
		GameManager.Instance.ModeSelected();
	}
}
