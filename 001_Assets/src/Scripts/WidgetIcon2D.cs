using UnityEngine;

// Handles resizing sprite and texture widgets that display exactly one image.
// Simplifies things since we're using a 2D perspective.
public class WidgetIcon2D : MonoBehaviour {

    // Sprite used for this icon
    [HideInInspector, SerializeField] private UISprite m_sprite = null;
    // Texture used for this icon
    [HideInInspector, SerializeField] private UITexture m_texture = null;

    /// <summary>
    /// Alternate icon that handles drawing the "silhouette" of this icon. (i.e. a black version rendered underneath the normal version.
    /// </summary>
    [SerializeField] private WidgetIcon2D m_silhouette = null;

    [SerializeField] private int m_max_width = 0;
    [SerializeField] private int m_max_height = 0;
    [SerializeField] private bool m_clamp_scale; // Should the icon be kept from scaling up beyond its pixel-perfect size?

    private UIBasicSprite m_basic_sprite = null;
    private Transform m_center = null;

    /// <summary>
    /// UISprite used for this icon. (Will be validated first)
    /// </summary>
    public UISprite Sprite { get { validate(); return m_sprite; } }
    /// <summary>
    /// UITexture used for this icon. (Will be validated first)
    /// </summary>
    public UITexture Texture { get { validate(); return m_texture; } }

    public int MaxWidth {
        get { return m_max_width; }
        set {
            m_max_width = value;
            clamp_size();
        }
    }

    public int MaxHeight {
        get { return m_max_height; }
        set {
            m_max_height = value;
            clamp_size();
        }
    }

    // If the image size is being clamped, the center can deviate from the actual Transform position,
    // so we also keep track of where the actual positional center is.
    public Transform Center {
        get {
            if (m_center == null) {
                m_center = GameHelper.add_child<Transform>(this, "Center");
            }
            if (Sprite != null) {
                // Only sprites move the center. A texture-only icon keeps the center's last
                // position.
                m_center.transform.localPosition = m_sprite.local_center();
            }
            return m_center;
        }
    }

    //=========================================================================
    //=========================================================================
    public void change_sprite(string sprite_name, UIAtlas atlas = null) {
        // Empty names and icons with no sprite or texture are ignored without activating the
        // object.
        if (string.IsNullOrEmpty(sprite_name) || !validate()) {
            return;
        }

        if (atlas != null) {
            m_sprite.atlas = atlas;
        }

        NGUITools.SetActive(gameObject, true);
        m_sprite.spriteName = sprite_name;
        clamp_size();

        // If a silhoette is used, update it's image as well
        if (m_silhouette != null) {
            m_silhouette.change_sprite(sprite_name, atlas);
        }
    }

    //=========================================================================
    //=========================================================================
    public void change_texture(string texture_name) {
        if (!validate()) {
            return;
        }

        NGUITools.SetActive(gameObject, true);
        // A missing resource path leaves mainTexture null.
        m_texture.mainTexture = Resources.Load(texture_name, typeof(Texture2D)) as Texture2D;
        clamp_size();

        // If a silhoette is used, update it's image as well
        if (m_silhouette != null) {
            // The silhouette copies mainTexture from this widget's UITexture.
            m_silhouette.change_texture(m_texture);
        }
    }

    //=========================================================================
    //=========================================================================
    public void change_texture(UITexture texture) {
        if (texture == null || !validate()) {
            return;
        }

        NGUITools.SetActive(gameObject, true);
        m_texture.mainTexture = texture.mainTexture;
        clamp_size();

        // If a silhoette is used, update it's image as well
        if (m_silhouette != null) {
            m_silhouette.change_texture(texture);
        }
    }

    //=========================================================================
    //=========================================================================
    public void unload_texture() {
        if (m_texture == null) {
            return;
        }

        Texture texture = m_texture.mainTexture;
        // The reference is cleared before the asset is unloaded, so the widget never points at an
        // unloaded texture.
        m_texture.mainTexture = null;
        Resources.UnloadAsset(texture);
    }

    //=========================================================================
    //=========================================================================
    public void clamp_size() {
        if (!validate()) {
            return;
        }

        m_basic_sprite.keepAspectRatio = UIWidget.AspectRatioSource.Free;
        // Resetting to native size first keeps repeated calls from compounding the scale.
        m_basic_sprite.MakePixelPerfect();

        float desired_scale = 1.0f;

        // Calculate the width ratio first, if any
        if (m_max_width > 0) {
            // Example: native 200x100 with max width 100 gives 0.5.
            desired_scale = (float)m_max_width / m_basic_sprite.width;
        }

        // Find the smallest between the existing ratio (if any) and the height ratio
        if (m_max_height > 0) {
            // With no max width, float.MaxValue lets the height ratio win. In the example, a max
            // height of 80 gives Min(0.5, 0.8) = 0.5, so the result is 100x50.
            desired_scale = Mathf.Min(m_max_width > 0 ? desired_scale : float.MaxValue,
                (float)m_max_height / m_basic_sprite.height);
        }

        // Optionally don't allow scaling up any widget (i.e. make it the size it normally is)
        if (m_clamp_scale) {
            // A ratio above 1 (scaling up) becomes 1, so the icon stays at native size. Ratios
            // below 1 are kept.
            desired_scale = Mathf.Clamp01(desired_scale);
        }

        // Scale
        m_basic_sprite.width  = Mathf.FloorToInt(m_basic_sprite.width  * desired_scale);
        m_basic_sprite.height = Mathf.FloorToInt(m_basic_sprite.height * desired_scale);

        // If a silhoette is used, clamp its size as well (this is pre-scaled sprite, so no need to compute the same ratio)
        if (m_silhouette != null) {
            // Setting these properties runs the silhouette's own clamp_size.
            m_silhouette.MaxWidth = m_max_width;
            m_silhouette.MaxHeight = m_max_height;
        }
    }

    // Make sure memebers are initialized and usuable
    private bool validate() {
        if (m_basic_sprite == null) {
            if (m_sprite == null) {
                // Serialized references win. Otherwise components on this object are used.
                m_sprite = GetComponent<UISprite>();
            }
            if (m_sprite != null) {
                // Forced to Simple so pixel-perfect sizing uses the whole sprite.
                m_sprite.type = UIBasicSprite.Type.Simple;
                m_basic_sprite = m_sprite;
            }

            if (m_texture == null) {
                m_texture = GetComponent<UITexture>();
            }

            if (m_texture != null) {
                // When both are present, the texture is the one that gets resized.
                m_basic_sprite = m_texture;
            }
        }

        if (m_silhouette != null && m_silhouette.gameObject == gameObject) {
            // A silhouette on this same object would recurse into itself through change_sprite and
            // clamp_size.
            m_silhouette = null;
        }

        if (m_silhouette != null) {
            if (m_sprite != null) {
                // Runs on every validate, so reading Sprite or Texture also pushes the current
                // image to the silhouette.
                m_silhouette.change_sprite(m_sprite.spriteName);
            }
            else {
                m_silhouette.change_texture(m_texture);
            }
        }

        return m_basic_sprite != null;
    }
}
