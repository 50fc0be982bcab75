using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Rigidbody))]
public class TemporaryDragEffect : MonoBehaviour 
{
	[System.Serializable]
	public class Options
	{
		[SerializeField] public float Drag;
		[SerializeField] public float DragDuration;
	}
	
	private Rigidbody m_rigidbody					= null;

	public void play(Options config)
	{
		m_rigidbody = GetComponent<Rigidbody>();
		// Start a coroutine that sets our drag to our config's drag, restores it and then removes this component
		StartCoroutine(drag_coroutine(config));
	}

	private IEnumerator drag_coroutine(Options config)
	{
		// Read when the coroutine starts and restored after DragDuration.
		float original_drag = m_rigidbody.drag;
		m_rigidbody.drag = config.Drag;

		yield return new WaitForSeconds(config.DragDuration);

		m_rigidbody.drag = original_drag;
		// Removes only this component, not the GameObject.
		Destroy(this);
	}
}
