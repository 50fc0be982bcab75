/*
 * On Awake, sets the Rigidbody's mass, drag and angular drag from three PlatformFloat fields
 * resolved for the current platform, then destroys this component. RequireComponent makes Unity
 * keep a Rigidbody alongside it.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class PlatformRigidBodyProperties : MonoBehaviour
{
	[SerializeField] PlatformFloat m_platform_mass    = null;
	[SerializeField] PlatformFloat m_platform_drag    = null;
	[SerializeField] PlatformFloat m_platform_angular_drag = null;

	void Awake()
	{
		GetComponent<Rigidbody>().mass             = m_platform_mass    .Value;
		GetComponent<Rigidbody>().drag             = m_platform_drag    .Value;
		GetComponent<Rigidbody>().angularDrag      = m_platform_angular_drag.Value;

		// remove this script because the values only change based on platform, which never changes during runtime
		Destroy(this);
	}

	/// <summary>
	/// Editor-only check that reports each PlatformFloat field left null, since Awake reads .Value
	/// on all three.
	/// </summary>
	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	void validity_checks()
	{
		if (m_platform_mass == null)
		{
			Debug.LogError("m_platform_mass not hooked up", this);
		}
		if (m_platform_drag == null)
		{
			Debug.LogError("m_platform_drag not hooked up", this);
		}
		if (m_platform_angular_drag == null)
		{
			Debug.LogError("m_platform_angular_drag not hooked up", this);
		}
	}
}
