using UnityEngine;
using System;

/// <summary>
/// Takes a command and stops the coroutines of the command activators on this gameobject.
/// </summary>
public class CommandActivatorStop : CommandActivator
{
    /// <summary>
    /// Only these commands trigger the stop. Other commands do nothing.
    /// </summary>
    [SerializeField] string[] m_commands;

    /// <summary>
    /// Performs no checks.
    /// </summary>
    protected override void validity_checks() { }

    /// <summary>
    /// Stops all coroutines of the command activators on this gameobject.
    /// </summary>
    /// <param name="command"></param>
    protected override void activate(String command)
    {
        for (int i = 0; i < m_commands.Length; i++)
        {
            if (m_commands[i] == command)
            {
                // The result includes this component too, so pending delayed activations on every
                // activator of this gameobject are cancelled.
                CommandActivator[] command_activators = gameObject.GetComponents<CommandActivator>();
                foreach (var activator in command_activators)
                {
                    activator.StopAllCoroutines();
                }
            }
        }
    }
}
