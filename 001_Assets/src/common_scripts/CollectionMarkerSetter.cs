using UnityEngine;

// adds a ScrollingPanelMarker to the game object and sets some of its properties.
public class CollectionMarkerSetter : MonoBehaviour
{
	// Called after all objects have been awaken and have initiallized all components
	// They can now reference each other in a safe way.
	void Start()
	{
		// The marker targets a named position equal to this object's name, so renaming the object
		// changes the target.
		ScrollingPanelMarker spm = gameObject.AddComponent<ScrollingPanelMarker>();
		spm.TargetName = gameObject.name;
		spm.Type = ScrollingPanelMarker.MarkerType.NamedPosition;
	}
}
