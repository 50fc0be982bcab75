using UnityEngine;
using System;

/// <summary>
/// Plays a sound effect based on a command id.
/// </summary>
public class CommandActivatorSound : CommandActivator
{
    /// <summary>
    /// Sound descriptor.
    /// </summary>
    [Serializable]
    private class CASoundDesc
    {
        public string m_command = string.Empty;
        /// <summary>
        /// Defaults to None. An entry left at None still passes None to play_sfx.
        /// </summary>
        public Sound.SoundFX m_sound_effect = Sound.SoundFX.None;
    }

    [SerializeField] CASoundDesc[] m_commands;

    /// <summary>
    /// Plays a sound effect when the command is activated.
    /// </summary>
    /// <param name="command">The command that determines which sound effect to play.</param>
    protected override void activate(string command)
    {
        for (int i = 0; i < m_commands.Length; i++)
        {
            if (m_commands[i].m_command == command)
            {
                // Plays through the shared Sound instance. Every entry matching the command plays,
                // so one command can start several effects.
                MonoBehaviourSingleton<Sound>.Instance.play_sfx(m_commands[i].m_sound_effect);
            }
        }
    }
}
