using UnityEngine;
using System;

/// <summary>
/// Takes a command and invokes a method on the desired script.
/// </summary>
public class CommandActivatorInvoke : CommandActivator
{
    /// <summary>
    /// Invoke Descriptor.
    /// </summary>
    [Serializable]
    private class CAInvokeDesc
    {
        public MonoBehaviour m_invoke_script;
        public string m_command = string.Empty;
        public string m_invoke_method = string.Empty;
    }

    [SerializeField] CAInvokeDesc[] m_commands = null;

    /// <summary>
    /// Invokes the method matching the command.
    /// </summary>
    /// <param name="command"></param>
    protected override void activate(string command)
    {
        for (int i = 0; i < m_commands.Length; i++)
        {
            if (m_commands[i].m_command == command)
            {
                // The method is found by name and must take no parameters. Renaming it breaks this
                // entry.
                m_commands[i].m_invoke_script.Invoke(m_commands[i].m_invoke_method, 0.0f);
            }
        }
    }
}
