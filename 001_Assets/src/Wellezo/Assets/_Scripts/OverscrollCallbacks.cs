using UnityEngine;

//---------------------------------------------------------------
// ShowObject-------------------------------------------------------------
//---------------------------------------------------------------

public class OverscrollCallbackShowObject : GenericCallback
{
	[SerializeField] GameObject m_object;

    private void Awake()
    {    
        #if UNITY_EDITOR
        validity_checks();
        #endif
    }

    [System.Diagnostics.Conditional("UNITY_EDITOR")]    
    private void validity_checks()
    {
        if (m_object == null)
        {
            Debug.LogError("m_object not hooked up!",this);
        }
        else if (m_object.GetComponent<Renderer>() == null)
        {
            Debug.LogError("m_object does not have a renderer!",this);
        }        
    }

    public override void call()
	{
		if (m_object != null && m_object.GetComponent<Renderer>() != null)
		{
			m_object.GetComponent<Renderer>().enabled = true;
		}
	}
}
