using System;
using UnityEngine;

/// <summary>
/// Performs animations based on the animation channel.
/// </summary>
public class CommandActivatorAnimation : CommandActivator
{
    /// <summary>
    /// Animation descriptor.
    /// </summary>
    [Serializable]
    private class CAAnimDesc
    {
        /// <summary>
        /// Not serialized. Awake rebuilds it from the name, so it stays zero until Awake runs.
        /// </summary>
        [NonSerialized]
        public int m_animation_hash;
        public string m_command = string.Empty;
        public string m_animation_name = string.Empty;
    }

    [SerializeField] Animator m_animator_script;
    [SerializeField] CAAnimDesc[] m_commands;

    private void Awake()
    {
        if (m_animator_script == null)
        {
            // Falls back to an Animator on the same gameobject when none is assigned in the
            // inspector.
            m_animator_script = gameObject.GetComponent<Animator>();
            if (m_animator_script == null)
            {
            }
        }

        for (int i = 0; i < m_commands.Length; i++)
        {
            // The name is hashed once here so activate can set triggers by hash. The name must
            // match the trigger.
            m_commands[i].m_animation_hash = 
                Animator.StringToHash(m_commands[i].m_animation_name);
        }
    }

    /// <summary>
    /// Performs no checks.
    /// </summary>
    protected override void validity_checks()
    {
    }

    /// <summary>
    /// Plays a different animation based on the command provided by setting the matching animator trigger.
    /// </summary>
    /// <param name="command">The command that determines which animation to play.</param>
    protected override void activate(string command)
    {
        for (int i = 0; i < m_commands.Length; i++)
        {
            if (m_commands[i].m_command == command)
            {
                // Every entry matching the command sets its trigger.
                m_animator_script.SetTrigger(m_commands[i].m_animation_hash);
            }
        }
    }
}
