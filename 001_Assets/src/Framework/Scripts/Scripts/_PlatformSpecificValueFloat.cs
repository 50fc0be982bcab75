/*
 * One platform-to-float pair, matched by PlatformValue.get_platform_float against the current
 * platform.
 */
using System;
using UnityEngine;

[System.Serializable]
public class PlatformSpecificValueFloat
{
	[SerializeField] public float m_value;
	[SerializeField] public Platform m_Platform = Platform.iOS;
}
