using UnityEngine;

/// <summary> An S-shaped curve from m_min to m_max, centred on m_midpoint, with m_steepness as its slope. </summary>
[System.Serializable]
public class Sigmoid
{
	[SerializeField] private float m_min = 0.0f;
	[SerializeField] private float m_max = 1.0f;
	[SerializeField] private float m_midpoint = 0.0f;
	[SerializeField] private float m_steepness = 1.0f;

	public float value(int x)
	{
		return m_min + (m_max - m_min) / (1.0f + (float)System.Math.Exp(-m_steepness * (x - m_midpoint)));
	}
}
