// NGUI replacement (stubs/NGUI): own code written from the game's calls, not NGUI's source.
// Stands in for NGUI's UIAtlas (a sprite sheet) and UISpriteData (one sprite's rectangle in it).
// Nothing is drawn: the atlas only lists its sprites, so UISprite.MakePixelPerfect can take their size.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	[SerializeField] private List<UISpriteData> m_sprites = new List<UISpriteData>();

	public UISpriteData GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			return null;
		}
		for (int i = 0; i < m_sprites.Count; ++i)
		{
			UISpriteData sp = m_sprites[i];
			if (sp != null && sp.name == name)
			{
				return sp;
			}
		}
		return null;
	}
}

[Serializable]
public class UISpriteData
{
	public string name = "Sprite";
	public int width = 0;
	public int height = 0;
	public int paddingLeft = 0;
	public int paddingRight = 0;
	public int paddingTop = 0;
	public int paddingBottom = 0;
}
