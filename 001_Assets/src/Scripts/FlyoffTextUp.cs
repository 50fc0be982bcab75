using UnityEngine;

// Generic flyoff variant that goes upward towards the destination
// If the destination is below the origin, just offset the bezier path
public class FlyoffTextUp : FlyoffBase {

    // Origin => Destination, true bezier path
    protected Vector3[] m_path_default = null;
    // Destination => Origin, shifted bezier path
    protected Vector3[] m_path_shifted = null;

    //=========================================================================
    //=========================================================================
    public override void play(Choreography.Options options) {
        if (m_path_default == null) {
            build_paths();
        }

        if (options.BezierOptions.End != null && ((Transform)options.BezierOptions.End).position.y <= options.ChoreographyOrigin.transform.position.y + options.ChoreographyOriginOffset.y) {
            m_bezier.Points = m_path_shifted;
        } else {
            m_bezier.Points = m_path_default;
        }

        base.play(options);
    }

    //=========================================================================
    // Plays along the path that a variant has already chosen
    //=========================================================================
    protected void play_on_chosen_path(Choreography.Options options) {
        base.play(options);
    }

    //=========================================================================
    //=========================================================================
    protected void build_paths() {
        Vector3 shift = m_bezier.Points[0] - m_bezier.Points[m_bezier.Points.Length - 1];
        m_path_default = new Vector3[m_bezier.Points.Length];
        m_path_shifted = new Vector3[m_bezier.Points.Length];

        for (int i = 0; i < m_bezier.Points.Length; i++) {
            m_path_default[i] = m_bezier.Points[i];
            m_path_shifted[i] = m_bezier.Points[i] + shift;
        }
    }
}
