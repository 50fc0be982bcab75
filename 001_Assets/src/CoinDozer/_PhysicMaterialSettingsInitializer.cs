/*
 * Applies per-distribution physics values to shared PhysicMaterial assets. init walks the
 * serialized setters. Each setter searches its own settings for the first one whose distribution
 * bitmasks share bits with Config.DistributionWithoutAttributes, then copies friction, bounciness
 * and combine modes from that setting's data onto its material. The material object is edited in
 * place, so every collider referencing it picks up the values. A setter with no matching setting
 * leaves its material as authored.
 */
using UnityEngine;
using System.Collections.Generic;

public class PhysicMaterialSettingsInitializer : MonoBehaviour
{
    [SerializeField] PhysicMaterialSetter[] m_physic_material_settings;

    /// <summary>
    /// init is an ordinary public method rather than a Unity message, so settings apply only when
    /// some caller invokes it. Calling it again reapplies the same values.
    /// </summary>
    public void init()
    {
        // Null slots in the array are skipped instead of stopping the whole loop.
        for (int i = 0; i < m_physic_material_settings.Length; ++i)
        {
            if (m_physic_material_settings[i] == null)
            {
                continue;
            }
            m_physic_material_settings[i].apply_setting( Config.DistributionWithoutAttributes );
        }
    }

    [System.Serializable]
    class PhysicMaterialSetter
    {
        [SerializeField] PhysicMaterial m_physic_material;

        [SerializeField] ConfigDistributionPhysicMaterialSetting[] m_settings_for_distributions;

        /// <summary>
        /// Editor-only check that collects every distribution listed across all settings and hands
        /// the combined list to Config.validity_check_distribution. Calls to it are compiled out
        /// when UNITY_EDITOR is not defined.
        /// </summary>
        [System.Diagnostics.Conditional("UNITY_EDITOR")]
        public void validity_checks()
        {
            if (m_physic_material == null)
            {
                Debug.LogError("m_physic_material is null");
            }
            if (m_settings_for_distributions.Length <= 0)
            {
                Debug.LogError("m_settings_for_distributions is empty");
            }
            List<Config.DistributionType> list_of_types = new List<Config.DistributionType>();
            foreach (ConfigDistributionPhysicMaterialSetting setting in m_settings_for_distributions)
            {
                list_of_types.AddRange(setting.AffectedDistributions);
            }
            bool is_valid = Config.validity_check_distribution(list_of_types);
            if (!is_valid)
            {
                Debug.LogError("list_of_types failed validity checks for " + m_physic_material.name);
            }
        }

        public void apply_setting(Config.DistributionType distribution)
        {
            // Settings are searched in array order and the first match wins, so when two settings
            // cover overlapping distributions, the earlier one applies.
            ConfigDistributionPhysicMaterialSetting corresponding_setting = get_setting_from_distribution_type(m_settings_for_distributions, distribution);
            if (corresponding_setting == null)
            {
                return;
            }
            // Only these five properties are copied, and each one is overwritten, with 0 wherever
            // the data leaves a float unset.
            m_physic_material.dynamicFriction = corresponding_setting.Data.DynamicFriction;
            m_physic_material.staticFriction = corresponding_setting.Data.StaticFriction;
            m_physic_material.bounciness = corresponding_setting.Data.Bounciness;
            m_physic_material.frictionCombine = corresponding_setting.Data.FrictionCombine;
            m_physic_material.bounceCombine = corresponding_setting.Data.BounceCombine;
        }

        PhysicMaterialSettingsInitializer.ConfigDistributionPhysicMaterialSetting get_setting_from_distribution_type(ConfigDistributionPhysicMaterialSetting[] settings, Config.DistributionType distribution)
        {
            for (int i = 0; i < settings.Length; ++i)
            {
                if (does_setting_match_distribution(settings[i], distribution))
                {
                    return settings[i];
                }
            }

            return null;
        }

        /// <summary>
        /// A setting matches when any one of its listed distributions shares bits with the
        /// requested value. An empty list never matches.
        /// </summary>
        bool does_setting_match_distribution(ConfigDistributionPhysicMaterialSetting setting, Config.DistributionType distribution)
        {
            for (int i = 0; i < setting.AffectedDistributions.Length; ++i)
            {
                // we can't use equality because it's a bitmask setup: distribution may actually use more than one bit, whereas setting.AffectedDistributions may only use one bit
                // example:
                //      setting.AffectedDistributions = Spritesheet_AND_FBX but  value passed in is SpriteSheet_AND_Blanco
                if (Config.does_distribution_contain_matching_bits(setting.AffectedDistributions[i], distribution))
                {
                    return true;
                }
            }

            return false;
        }
    }

    /// <summary>
    /// Pairs a list of distribution flags with the physics values to use for them. Both are filled
    /// in through the inspector.
    /// </summary>
    [System.Serializable]
    class ConfigDistributionPhysicMaterialSetting
    {
        [SerializeField] Config.DistributionType[] m_affected_distributions;
        [SerializeField] PhysicMaterialData m_data;

        public Config.DistributionType[] AffectedDistributions
        {
            get { return m_affected_distributions; }
        }

        public PhysicMaterialData Data
        {
            get { return m_data; }
        }
    }

    /// <summary>
    /// Physics values edited in the inspector. Fields without an initializer start at 0, and both
    /// combine modes start as Average.
    /// </summary>
    [System.Serializable]
    class PhysicMaterialData
    {
        [SerializeField] float m_dynamic_friction = 0.0f;
        [SerializeField] float m_static_friction;
        [SerializeField] float m_bounciness = 0.0f;
        [SerializeField] PhysicMaterialCombine m_friction_combine = PhysicMaterialCombine.Average;
        [SerializeField] PhysicMaterialCombine m_bounce_combine = PhysicMaterialCombine.Average;

        [SerializeField] float m_dynamic_friction_2;
		[SerializeField] float m_static_friction_2;
        [SerializeField] Vector3 m_friction_direction2 = MathHelper.VECTOR3_ZERO;

        public float DynamicFriction
        {
            get { return m_dynamic_friction; }
        }

        public float StaticFriction
        {
            get { return m_static_friction; }
        }

        public float Bounciness
        {
            get { return m_bounciness; }
        }

        public PhysicMaterialCombine FrictionCombine
        {
            get { return m_friction_combine;}
        }

        public PhysicMaterialCombine BounceCombine
        {
            get { return m_bounce_combine;}
        }

        public Vector3 FrictionDirection2
        {
            get { return m_friction_direction2; }
        }

        public float DynamicFriction2
        {
            get { return m_dynamic_friction_2; }
        }

        public float StaticFriction2
        {
            get { return m_static_friction_2; }
        }
    }
}
