using System;
using UnityEngine;

using PelbeLor;
using PelbeLor.Library.Unity;
using PelbeLor.Library.Native;
using PelbeLor.Library.Patterns;

/// <summary>
/// UI mode B.
/// </summary>
public class UIModeBT : UIBase
{
	/// <summary>
	/// The mode number.
	/// </summary>
	private int m_modeNum;

	/// <summary>
	/// The is lock.
	/// </summary>
	private bool m_isLock;

	/// <summary>
	/// The locked sprite.
	/// </summary>
	private GameObject m_lockedSprite;

	/// <summary>
	/// The char hand.
	/// </summary>
	private UI2DSprite m_charHand;

	/// <summary>
	/// The color of the hand.
	/// </summary>
	private Color m_handColor;

	/// <summary>
	/// The ani.
	/// </summary>
	private Animator m_ani;

	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake () 
	{
		m_isLock = true;

		// The mode number is the last character of the parent object's name, so a parent named
		// "Mode2" gives 2. Only one digit is read, and a name ending in a non-digit makes
		// Convert.ToInt32 throw FormatException.
		m_modeNum = (Convert.ToInt32(transform.parent.gameObject.name[transform.parent.gameObject.name.Length-1].ToString()));
		m_lockedSprite = transform.FindChild("Locked").gameObject;

		m_ani = transform.parent.GetComponent<Animator>();
		m_charHand = transform.FindChild("Play_CharHand").GetComponent<UI2DSprite>();
		// The hand colour is saved before it is greyed out so that OnEnable can restore it on
		// unlock.
		m_handColor = m_charHand.color;
		
		m_charHand.color = new Color(0.445f,0.445f,0.445f,1);

		m_ani.enabled = false;
		transform.GetComponent<UIButtonScale>().enabled = false;
	}

	/// <summary>
	/// Raises the enable event.
	/// </summary>
	void OnEnable () 
	{
		// A mode unlocks when it is at most one above bestMode: bestMode 2 unlocks modes 1 to 3.
		// Nothing here locks it again.
		if (UserManager.Instance.userProperty.bestMode + 1 >= m_modeNum)
		{
			m_ani.enabled = true;
			transform.GetComponent<UIButtonScale>().enabled = true;
			m_isLock = false;
			m_charHand.color = m_handColor;
			m_lockedSprite.SetActive(false);
		}
	}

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
	}

	/// <summary>
	/// Close this instance.
	/// </summary>
	public override void Close()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Raises the click event.
	/// </summary>
	public void onClick()
	{
		// Clicks are ignored while locked.
		if(m_isLock == false)
		{
			SoundManager.Instance.PlayFx(SoundFxType.ButtonPress);
			GameManager.Instance.m_mode = m_modeNum;
			GameManager.Instance.ModeSelected();
        }
	}
}
