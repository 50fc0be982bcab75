using UnityEngine;
using System.Collections;
using System.Diagnostics;

/// <summary>
/// Activates behaviour in response to commands.
/// </summary>
public abstract class CommandActivator : MonoBehaviour
{
    /// <summary>
    /// Simple struct that holds a command and a delay time.
    /// </summary>
    [System.Serializable]
    protected class CommandDelayPair : Utility.Pair<string, float>
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public CommandDelayPair()
        {
            First = string.Empty;
            Second = 0.0f;
        }
    }

    /// <summary>
    /// Each entry pairs a command with a delay. A command listed more than once fires once per
    /// matching entry, and an unlisted command fires at once.
    /// </summary>
    [SerializeField] protected CommandDelayPair[] m_command_delays;

    /// <summary>
    /// Called when an animation is complete.
    /// </summary>
    /// <param name="command"></param>
    public void on_command(string command)
    {
        //Bail if the commnad activator is scripted off.
        if (!this.enabled)
        {
            // A disabled activator drops the command; it is not queued for later.
            return;
        }

        //Find out if the command should be delayed.
        bool contained_in_commands = false;
        for (int i = 0; i < m_command_delays.Length; i++)
        {
            //If this is a delayed command, make sure to delay it.
            if (m_command_delays[i].First == command)
            {
                // A delay of zero or less activates in this frame instead of starting a coroutine.
                if (m_command_delays[i].Second > 0.0f)
                {
                    StartCoroutine(delayed_activate(command, m_command_delays[i].Second));
                }
                else
                {
                    activate(command);
                }

                contained_in_commands = true;
            }
        }

        //If the command is not in the delays array - just trigger!
        if (!contained_in_commands)
        {
            activate(command);
        }
    }

    /// <summary>
    /// Delays activating an activator.
    /// </summary>
    /// <param name="command">The command to activate.</param>
    /// <param name="delay">The delay to wait before activating.</param>
    /// <returns>The time to delay for before activating.</returns>
    private IEnumerator delayed_activate(string command, float delay)
    {
        // WaitForSeconds uses scaled time. Stopping this component's coroutines cancels pending
        // activations, as CommandActivatorStop does.
        yield return new WaitForSeconds(delay);
        activate(command);
    }

    /// <summary>
    /// Virtual function to activate a certain object based on command.
    /// </summary>
    /// <param name="command">The command to use.</param>
    protected abstract void activate(string command);

    /// <summary>
    /// Verifies that required fields are not null.
    /// </summary>
    [Conditional("UNITY_EDITOR")]
    protected virtual void validity_checks()
    {
        // Conditional on UNITY_EDITOR, so calls to this check are removed from non-editor builds.
        Utility.serialized_field_null_check(this);
    }

    private void OnEnable() { }
}
