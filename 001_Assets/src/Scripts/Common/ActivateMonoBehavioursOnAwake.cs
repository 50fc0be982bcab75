/*
 * Enables each MonoBehaviour in the assigned array as soon as this component's Awake runs.
 */
using UnityEngine;

public class ActivateMonoBehavioursOnAwake : MonoBehaviour 
{
    [SerializeField] private MonoBehaviour[] m_monobehaviours;

    private void Awake() 
    {
        for (int i = 0; i < m_monobehaviours.Length; ++i)
        {
            m_monobehaviours[i].enabled = true;
        }   
    }   
}
