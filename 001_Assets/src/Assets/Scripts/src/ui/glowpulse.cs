/*
 * Pulses the alpha of a Renderer's glow material between m_alpha_min and m_alpha_max. Awake gives
 * the Renderer its own material copy. Update writes a new alpha into that copy's _Color each frame
 * while the Renderer is enabled, and OnDestroy destroys the copy. Only the alpha of
 * m_glow_lighting ever changes; its colour channels stay as initialised.
 */
using System.Diagnostics;
using UnityEngine;

/// <summary>
/// Simple script used to pulse a Renderer's glow alpha fading from an
/// initial alpha to a max alpha and back.
/// </summary>
[RequireComponent(typeof(Renderer))]
public class GlowPulse : MonoBehaviour
{
    private const float DEFAULT_PULSE_INTERVAL = 1.75f;

    [SerializeField]
    private Material m_glow_material;
    [SerializeField]
    private float m_pulse_interval = DEFAULT_PULSE_INTERVAL;
    [SerializeField]
    private float m_alpha_min;
    [SerializeField]
    private float m_alpha_max = 0.5f;
        
    private Renderer m_renderer;
    private Material m_renderer_material;
    private Color m_glow_lighting = Utility.COLOR_CLEAR_WHITE;

    [Conditional("UNITY_EDITOR")]
    private void validity_checks()
    {
        if (m_glow_material == null)
        {
            Log.warning(gameObject.name + " does not have a Material reference set! (Note: this can be a white material using Self-Illuminated/GlowPulsePassThrough.)");
        }

        if (m_renderer == null)
        {
            Log.warning(gameObject.name + " failed to get a Renderer for its GlowPulse.");
        }

        if (MathHelper.is_zero(m_pulse_interval))
        {
            m_pulse_interval = DEFAULT_PULSE_INTERVAL;
        }
    }

    private void Awake()
    {
        m_renderer = GetComponent<Renderer>();
        // Reading Renderer.material after assigning the shared material returns a per-renderer
        // copy, so alpha edits never reach m_glow_material; free_material destroys that copy.
        m_renderer.material = m_glow_material;
        m_renderer_material = GetComponent<Renderer>().material;
    }

    private void Start()
    {
        if (!DeviceCapabilities.CanSupportVertexLitShaders)
        {
            // The glow then stays off, since Update and set_glow_alpha both skip a disabled
            // renderer.
            m_renderer.enabled = false;
        }

        set_glow_alpha(0.0f);
    }

    private void OnDestroy()
    {
        free_material();
    }

    private void OnDisable()
    {
        set_glow_alpha(0.0f);
    }

    private void free_material()
    {
        m_renderer = null;

        if (m_renderer_material != null)
        {
            GameObject.Destroy(m_renderer_material);
            m_renderer_material = null;
        }
    }

    private void Update()
    {
        if (m_renderer.enabled)
        {
            // Triangle wave over period T: with p = (time % T) / T, |(p - 0.5) * 2| is 1 at p = 0,
            // 0 at p = 0.5 and back near 1 at the end. With T 1.75, min 0 and max 0.5, time 0.4375
            // gives p 0.25, pulse_mod 0.5 and alpha 0.25.
            float pulse_mod = Mathf.Abs(((Time.time % m_pulse_interval) / m_pulse_interval - 0.5f) * 2);
            set_glow_alpha(Mathf.Lerp(m_alpha_min, m_alpha_max, pulse_mod));
        }
    }

    public void enable_glow(bool is_enabled)
    {
        if (!is_enabled)
        {
            // Zeroed first because set_glow_alpha ignores a disabled renderer and could not clear
            // the alpha afterwards.
            set_glow_alpha(0.0f);
        }

        m_renderer.enabled = is_enabled;
    }

    private void set_glow_alpha(float alpha)
    {
        if (m_renderer != null && m_renderer.enabled)
        {
            m_glow_lighting.a = alpha;
            m_renderer_material.SetColor("_Color", m_glow_lighting);
        }
    }
}
