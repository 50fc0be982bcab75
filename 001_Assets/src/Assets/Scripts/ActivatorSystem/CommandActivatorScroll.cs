using UnityEngine;
using System;

/// <summary>
/// Activates a new scroll panel target for the hero panel to seek to.
/// </summary>
public class CommandActivatorScroll : CommandActivator
{
    /// <summary>
    /// Scroll descriptor.
    /// </summary>
    [Serializable]
    private class CAScrollDesc
    {
        public ScrollingPanel.SeekMode m_seek_mode;
        public string m_command = string.Empty;
        public string m_scroll_target = string.Empty;
    }

    /// <summary>
    /// Must be assigned before any matching command arrives, because activate calls it directly.
    /// </summary>
    [SerializeField] ScrollingPanel m_scroll_panel;
    [SerializeField] CAScrollDesc[] m_commands;

    /// <summary>
    /// Scrolls a panel to a specific section when a certain command is triggered.  In this case, on_command.
    /// </summary>
    /// <param name="command">The command that triggered this function.</param>
    protected override void activate(string command)
    {
        for (int i = 0; i < m_commands.Length; i++)
        {
            if (m_commands[i].m_command == command)
            {
                // The target is passed by name together with this entry's seek mode. Every
                // matching entry issues its own seek.
                m_scroll_panel.seek_to_target(m_commands[i].m_scroll_target, m_commands[i].m_seek_mode);
            }
        }
    }
}
