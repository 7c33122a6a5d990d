/*
 * Advances the how-to-play screen when a press on this object is released; the drag delta is only
 * stored.
 */
using UnityEngine;
using PelbeLor.Library.Unity;

public class HowToDrag : MonoBehaviour
 {
	float m_xDelta;

	 void OnDrag(Vector2 delta)
	 {
		m_xDelta = delta.x;
	}

	 void OnPress(bool _isDown)
	 {
		if(!_isDown)
		{
			TMonoSingleton<UIManager>.Instance.UIHowToPlay.OnClickNext();
		}
	}
 }
