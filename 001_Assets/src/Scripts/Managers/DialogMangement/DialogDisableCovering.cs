using UnityEngine;

/// <summary>
/// This dialog does not get covered and will not call any of the on_covered 
/// functions when other dialogs call on_covering/on_uncovering.
/// </summary>
[RequireComponent(typeof(DialogBase))]
public class DialogDisableCovering : MonoBehaviour
{
    /// <summary>
    /// Runs in Awake, so the flag is already set before the manager first covers this dialog.
    /// </summary>
    private void Awake()
    {
        DialogBase db = GetComponent<DialogBase>();
        db.HasCovering = true;
    }
}
