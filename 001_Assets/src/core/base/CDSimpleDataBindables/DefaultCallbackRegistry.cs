using UnityEngine;

/// <summary> A registry of named callbacks that take an index and a touched object</summary>
public class DefaultCallbackRegistry : CallbackRegistry
{
    // lazily created shared instance
    private static DefaultCallbackRegistry s_instance = null;

    public static DefaultCallbackRegistry Instance
    {
        get
        {
            // Created on the first read of Instance and shared by every caller from then on.
            if (s_instance == null)
            {
                s_instance = new DefaultCallbackRegistry();
            }
            return s_instance;
        }

    }
}
