using UnityEngine;

// BezierControlPoint
//
// Data container just good for drawing editor blobs to cptest. Might be useful
// for level design scripts for drawing points of interest, too, which naturally
// can be set up as multiple segment paths and connected with transitions.

public class BezierControlPoint : MonoBehaviour
{
    /// <summary>
    /// Hidden from the inspector but still serialized, so the path link survives scene saves
    /// without being hand-edited.
    /// </summary>
    [HideInInspector] [SerializeField] private BezierPath m_bezier_path;

    public BezierPath BezierPath 
	{
        get { return m_bezier_path; }
        set { m_bezier_path = value; }
    }
}
