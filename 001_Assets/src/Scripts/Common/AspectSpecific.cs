/*
 * Serializable pairs that tie a float or Vector2 value to an aspect ratio, editable in the Unity
 * inspector; both default to 4x3.
 */
using UnityEngine;

[System.Serializable]
public class AspectSpecificValueFloat
{
    [SerializeField] public float m_value;
    [SerializeField] public MPTKAspectRatio m_aspect_ratio = MPTKAspectRatio.MPTK_ASPECT_4x3;
}

[System.Serializable]
public class AspectSpecificValueVector2
{
    [SerializeField] public MPTKAspectRatio m_aspect_ratio = MPTKAspectRatio.MPTK_ASPECT_4x3;
    [SerializeField] public Vector2 m_value = MathHelper.VECTOR2_ZERO;
}
