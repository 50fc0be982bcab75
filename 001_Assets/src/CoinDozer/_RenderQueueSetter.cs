/*
 * Start sets the renderer material's render queue to the configured value when a renderer exists.
 */
using UnityEngine;

public class RenderQueueSetter : MonoBehaviour
{
	[SerializeField] private int m_my_renderqueue = 2000;

	void Start()
    {
        if (GetComponent<Renderer>() != null && GetComponent<Renderer>().material != null)
        {
			GetComponent<Renderer>().material.renderQueue= m_my_renderqueue;
		}
	}
}
