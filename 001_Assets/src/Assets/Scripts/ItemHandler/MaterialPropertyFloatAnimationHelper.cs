using UnityEngine;

// This is mainly just a helper class for animations which need to animate material properties. It's built to handle multiple renderers.
//
// Simply attach it to the object containing one or more renderers, specify the name of the float property you'd like to animate, and then animate the "Value" parameter.
// 
// If the "Use Instance Material" bool is chosen, then we'll always set the property on the instance material, if there is one. Be warned that changing an instance's material
// renders that renderer unable to be batched, so it's not great to use this to animate properties for tons of objects, as it could hurt performance.
//
// If the "Use Instance Material" bool is not chosen, then we'll _attempt_ to set the property on the shared material, assuming it's not null. Otherwise, we'll set the property
// on the instance material, causing the renderer to lose its ability to be batched.
[ExecuteInEditMode]
public class MaterialPropertyFloatAnimationHelper : MonoBehaviour
{
	[SerializeField] private string m_property_name;
	[SerializeField] private float m_value;
	[SerializeField] private bool m_use_instance_material;
	
	public string PropertyName { get { return m_property_name; } }
	
	private Renderer[] m_renderers;
	
	/// <summary>
	/// Applied in LateUpdate, after animation has been evaluated, so the animated value shows in
	/// the same frame.
	/// </summary>
	void LateUpdate()
	{
		// Renderers are collected once in Awake, inactive ones included. Renderers destroyed since
		// then are skipped by the null check.
		foreach (Renderer rend in m_renderers)
		{
			if (rend == null)
			{
				continue;
			}
			
			// Renderer.material gives this renderer its own copy. Writing to sharedMaterial
			// changes every renderer using that material, and in edit mode it changes the asset.
			if (m_use_instance_material || rend.sharedMaterial == null)
			{
				rend.material.SetFloat(PropertyName, m_value);
			}
			else
			{
				rend.sharedMaterial.SetFloat(PropertyName, m_value);
			}
		}
	}
 
	void Awake()
	{
		m_renderers = GetComponentsInChildren<Renderer>(true);
	}
}
