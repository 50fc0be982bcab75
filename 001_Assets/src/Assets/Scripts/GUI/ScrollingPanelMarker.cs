/*
 * Marks a point on a scrolling panel, either a named seek target or a FullStop edge of the scroll
 * range. In Awake it captures its local x,y and registers with the nearest ScrollingPanel found on
 * itself or an ancestor. ScrollingPanel reads Position, Type and TargetName when it computes
 * ranges and seeks.
 */
using UnityEngine;

public class ScrollingPanelMarker : MonoBehaviour {
    public enum MarkerType {
        Invalid, // default
        NamedPosition,
        FullStopTop,
        FullStopBottom,
        FullStopLeft,
        FullStopRight
    }

    #region Public, serialized members

    [SerializeField] private string m_target_name;
    [SerializeField] private MarkerType m_type = MarkerType.FullStopTop;

    #endregion

    #region Public accessors

    public string TargetName {
        get { return m_target_name; }
        set {
            // Null or empty names are ignored, so a name that has been set cannot be cleared
            // through this setter.
            if (!string.IsNullOrEmpty(value)) {
                m_target_name = value;
            }
        }
    }

    public MarkerType Type {
        get { return m_type; }
        set { m_type = value; }
    }

    public Vector2 Position {
        get { return m_position; }
        private set { m_position = value; }
    }

    #endregion

    #region MonoBehaviour overrides

    private Vector2 m_position = MathHelper.VECTOR2_ZERO;
    
    void Awake() {
        UnityEngine.Transform tf = gameObject.transform;
        // Captured once, so later movement of the marker is not reflected in Position.
        m_position.Set(tf.localPosition.x, tf.localPosition.y);

        ScrollingPanel scrolling_list;
        {
            // Retrieve the scrolling list parent (recursively) for adding ourselves.
            GameObject crawl = gameObject;
            scrolling_list = null;
            // Checks this object first, then each parent in turn, and stops at the first
            // ScrollingPanel or at the root.
            while (crawl != null && scrolling_list == null) {
                scrolling_list = crawl.GetComponent<ScrollingPanel>();
                crawl = ((crawl.transform.parent == null) ? null : crawl.transform.parent.gameObject);
            }
        }

        if (scrolling_list != null) {
            scrolling_list.add_marker(this);
        }
    }

    void Update() { }

    #endregion
}
