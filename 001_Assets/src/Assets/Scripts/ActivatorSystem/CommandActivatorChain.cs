using UnityEngine;
using System;

/// <summary>
/// Takes a command and transfers a call to the desired gameobject.
/// </summary>
public class CommandActivatorChain : CommandActivator
{
    /// <summary>
    /// Chain Descriptor.
    /// </summary>
    [Serializable]
    private class CAChainDesc
    {
        public GameObject m_chained_gameobject;
        public string m_command = string.Empty;
    }

    [SerializeField] CAChainDesc[] m_commands = null;

    /// <summary>
    /// Activates the new chained gameobject
    /// </summary>
    /// <param name="command"></param>
    protected override void activate(string command)
    {
        for (int i = 0; i < m_commands.Length; i++)
        {
            if (m_commands[i].m_command == command)
            {
                // Passes the same command on to on_command of every component on the chained
                // object and its children. By default Unity reports an error if nothing receives
                // it.
                m_commands[i].m_chained_gameobject.BroadcastMessage("on_command", command);
            }
        }
    }
}
