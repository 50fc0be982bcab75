/*
 * Tags a GameObject with a serialized name and exposes its Transform, which is fetched on first
 * access and then cached.
 */
using UnityEngine;

[RequireComponent(typeof(Transform))]
public class NamedTransform : MonoBehaviour
{
	[SerializeField] private string m_name = string.Empty;
	
	private Transform m_cached_transform = null;

	public string Name { get { return m_name; } }
	public Transform Transform
	{
		get
		{
			if (m_cached_transform == null)
				m_cached_transform = transform;

			return m_cached_transform;
		}
	}
}
