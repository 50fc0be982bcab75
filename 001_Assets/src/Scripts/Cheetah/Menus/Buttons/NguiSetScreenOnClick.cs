using UnityEngine;
using System;
using System.Diagnostics;

[Serializable]
public class NguiSetScreenOnClick : MonoBehaviour
{

    [SerializeField] private ScreenType m_screen;

	// Awake is called when the script instance is being loaded.
	private void Awake() 
	{
	}

	
	[Conditional("UNITY_EDITOR")] 
	private void validity_checks() 
	{
		if (m_screen == ScreenType.NONE)
		{
		}
	}


	// OnClick is called by NGUI when the user clicks on this object.
	private void OnClick()
	{
		// Forwards the screen set in the Inspector on every click; this script keeps no state.
		Menus.set_screen(m_screen);
	}

}
