using UnityEngine;
using System.Collections;
using System;

/// <summary> This class combines child meshes so there are less draw calls, <br/>
/// when the scene starts. I.e., all mesh children are disabled and a '<br/>
/// combined child' is created with just one mesh. <br/><br/>
///
/// I assume the nodes don't move and use normal shaders.<br/>
/// (Useful for games like paper plane where you have multiple pre-fabs)<br/>
/// You can add more bits very easily if they dont move - supports normal/tangent/uv/vc<br/>
/// 'I wouldn' t set this for say 100k vert meshes since itll be slow.'<br/></summary>

[AddComponentMenu ("Mesh/Combine Children")]
public class CombineChildren : MonoBehaviour 
{
    [SerializeField] private MeshFilter[] m_children_meshfilters;
    [SerializeField] private bool generateTriangleStrips = true;

    private void Start() 
    {
        // Only the filters assigned in the inspector are combined, not every child found at
        // runtime.
        MeshFilter[] filters = m_children_meshfilters;

        // This matrix is used to transform all meshes into local space
        Matrix4x4 myTransform = transform.worldToLocalMatrix;

        // Helper class. Hashtable with a Material as key
        // Value is a list of CombineInstanc's we want to combine
        // All these CombineInstance will be the part of that material

        Hashtable combines = new Hashtable();

        // For all meshes
        for (int i = 0; i < filters.Length; i++)
        {
            MeshFilter filter = (MeshFilter)filters[i];
            Renderer curRenderer = filters[i].GetComponent<Renderer>();
            MeshCombineUtility.MeshInstanceData instance = new MeshCombineUtility.MeshInstanceData();
            instance.mesh = filter.sharedMesh;

            // Filters with no renderer, a disabled renderer or no mesh are skipped and left
            // visible.
            if (curRenderer != null && curRenderer.enabled && instance.mesh != null)
            {
                // Vertices are taken from the child's space to world space and then into this
                // object's local space, so the combined mesh lines up when drawn under this
                // transform.
                instance.transform = myTransform * filter.transform.localToWorldMatrix;

                Material[] materials = curRenderer.sharedMaterials;
                
				for (int m = 0; m < materials.Length; m++)
				{	
                    // Materials beyond the submesh count reuse the last submesh. For example, 3
                    // materials on 2 submeshes give indices 0, 1, 1.
                    instance.sub_mesh_index = Math.Min(m, instance.mesh.subMeshCount - 1);

                    // We will process each material individually, use it as a key for the hashtable to access it
                    ArrayList combineList = combines[materials[m]] as ArrayList;

                    if (combineList != null)
                    {
						// This material was already seen, add this mesh to the list
                      	combineList.Add(instance);
                    }
                    else 
                    {
						// This material is new, create new array list as value component for the hashtable
                        combineList = new ArrayList();
                        combineList.Add(instance);                        
                        combines.Add(materials[m], combineList);
                    }
                }
            
                  // We will not enable this before the two loops above are done. Thus we can destroy meshes before Unity initializes Geometry group for individual meshes, hence saving a lot of performance
                curRenderer.enabled = false;
            }
        }
		
        // For all materials, get all meshes and combine them, then build a single mesh filter
        foreach (DictionaryEntry de in combines)
        {
            ArrayList elements = de.Value as ArrayList;

            // The untyped list is copied into the typed array that CombineMeshes takes.
            MeshCombineUtility.MeshInstanceData[] instances = (MeshCombineUtility.MeshInstanceData[])elements.ToArray(typeof(MeshCombineUtility.MeshInstanceData));

            // With a single material, the result goes onto this object's own MeshFilter and
            // renderer. With several materials, each one gets its own child object.
            if (combines.Count == 1) // seems to cause problems with lightmaps!!
            {
                // There is only one combine,
                // setup existing MeshFilter and Renderer components instead of creating new ones
                MeshFilter meshFilter = GetComponent<MeshFilter>();
                
				if (meshFilter == null)
                {
                    meshFilter = gameObject.AddComponent<MeshFilter>();
                }

				MeshRenderer renderer = GetComponent<MeshRenderer>();
				
                if (renderer == null) 
                {
                    // The added renderer is not kept here; the lines below fetch it again through
                    // GetComponent.
                    gameObject.AddComponent<MeshRenderer>();
                }

                meshFilter.mesh = MeshCombineUtility.CombineMeshes(instances, generateTriangleStrips);

                // Only one material slot is set, matching the single combined mesh.
                GetComponent<Renderer>().material = (Material)de.Key;
                GetComponent<Renderer>().enabled = true;
            }
            else
            {
                // There are multiple combines, 
                // Group them as children of this game object.

                // Create new game object
                GameObject go = new GameObject("Combined mesh");

                // The object is parented first so the local resets below place it exactly on this
                // transform. That matches the worldToLocal matrix applied to the vertices.
                go.transform.parent = transform;

                // ? Reset local transform of combined mesh object to be as close to identity as we can.
                // NOTE - this expects this object to be a child of the object with this script on it.
                go.transform.localScale = MathHelper.VECTOR3_ONE;
                go.transform.localRotation = MathHelper.QUATERNION_IDENTITY;
                go.transform.localPosition = MathHelper.VECTOR3_ZERO;

                // Add filter
                MeshFilter filter = go.AddComponent<MeshFilter>() as MeshFilter;
  
                // Add renderer
                go.AddComponent<MeshRenderer>();
                go.GetComponent<Renderer>().material = de.Key as Material;

                // This produces one combined mesh per material, each on its own child.
                filter.mesh = MeshCombineUtility.CombineMeshes(instances, generateTriangleStrips);
            }
        }
    }
}
