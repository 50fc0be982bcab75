/*
 * Abstract unlock hook; the subclass shown deactivates its GameObject when unlocked and activates
 * it otherwise.
 */
using UnityEngine;

public abstract class PuzzleUnlockCallback : MonoBehaviour
{
    public abstract void call(bool is_unlocked);
}

public class PuzzleUnlockCallbackDisableObject : PuzzleUnlockCallback
{
    public override void call(bool is_unlocked)
    {
        gameObject.SetActive(!is_unlocked);
    }
}
