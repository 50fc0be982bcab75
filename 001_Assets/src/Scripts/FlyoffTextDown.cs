using UnityEngine;

// Flyoff variant that goes downward toward the destination
// If the destination is above the origin, use the shifted bezier path
public class FlyoffTextDown : FlyoffTextUp {

    //=========================================================================
    //=========================================================================
    public override void play(Choreography.Options options) {

        if (m_path_default == null) {
            build_paths();
        }

        if (options.BezierOptions.End != null && ((Transform)options.BezierOptions.End).position.y >= options.ChoreographyOrigin.transform.position.y + options.ChoreographyOriginOffset.y) {
            m_bezier.Points = m_path_shifted;
        } else {
            m_bezier.Points = m_path_default;
        }

        play_on_chosen_path(options);
    }
}
