using UnityEngine;

// abstract button callback class
public abstract class ButtonCallback : MonoBehaviour
{
    // sends the finger up message
    public abstract void button_up(UnityEngine.GameObject touched_object);
}
