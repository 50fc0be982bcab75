// NGUI replacement (stubs/NGUI): own code written from the game's calls, not NGUI's source.
// Stands in for NGUI's UIRoot, the top of an NGUI hierarchy. As NGUI, it scales its transform by 2 / activeHeight
// every frame, so that under an orthographic camera of size 1 one local unit of the UI is one virtual pixel and the
// screen is activeHeight units tall. activeHeight is manualHeight (Constrained, the default here, as the game sets
// manualHeight) or the screen height clamped to minimumHeight..maximumHeight (Flexible).
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public enum Scaling
	{
		Flexible,
		Constrained,
	}

	public Scaling scalingStyle = Scaling.Constrained;
	public int manualHeight = 720;
	public int minimumHeight = 320;
	public int maximumHeight = 1536;

	public int activeHeight
	{
		get
		{
			if (scalingStyle == Scaling.Flexible)
			{
				int h = Screen.height;
				if (h <= 0)
				{
					return manualHeight;
				}
				return Mathf.Clamp(h, minimumHeight, maximumHeight);
			}
			return manualHeight;
		}
	}

	protected virtual void Start()
	{
		update_scale();
	}

	protected virtual void Update()
	{
		update_scale();
	}

	private void update_scale()
	{
		int h = activeHeight;
		if (h <= 0)
		{
			return;
		}
		float size = 2f / h;
		Transform t = transform;
		Vector3 ls = t.localScale;
		if (ls.x != size || ls.y != size || ls.z != size)
		{
			t.localScale = new Vector3(size, size, size);
		}
	}
}
