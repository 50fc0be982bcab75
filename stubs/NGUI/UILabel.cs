// NGUI replacement (stubs/NGUI): own code written from the game's calls, not NGUI's source.
// Stands in for NGUI's UILabel: a widget that shows text. The text is kept as set (null becomes "", as NGUI).
using UnityEngine;

public class UILabel : UIWidget
{
	[SerializeField] private string m_text = "";

	public string text
	{
		get { return m_text; }
		set { m_text = value ?? ""; }
	}
}
