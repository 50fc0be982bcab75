using UnityEngine;
using System.Collections.Generic;
using System.Diagnostics;

/// <summary>
/// Opens a dialog on click from one of three sources, tried in order: a prefab, a legacy resource
/// id, then a ResourceID. Each source can be set in the Inspector or filled from dialog parameters.
/// </summary>
public class OnClickOpenDialog : MonoBehaviour, IDialogCallbacks
{
	/// <summary>
	/// Static and shared by every instance. init must run before any OnClick, or the call goes
	/// through a null manager.
	/// </summary>
	private static DialogManager s_dialog_manager = null;
	
	[SerializeField] private GameObject m_dialog_prefab;		// The dialog being opened by the game object with this script attached
	[SerializeField] private Legacy.ResourceManager.ResourceId m_dialog_resource_id;	// The id of the dialog group being opened
    [SerializeField] private ResourceID  m_on_click_resource_id; // The string id of the dialog group being opened
	[SerializeField] private DialogParamType m_parameter;		// The parameter this game object needs to listen for

	private Dictionary<DialogParamType, object> m_cached_param_list;	// The cached dialog params so it does not need to be look up on every click.

	//this overrided speical function is accessible to dialog manager to set parameters on dialog open
	void IDialogCallbacks.on_parameters(Dictionary<DialogParamType, object> param_list)
	{
		object param = null;

		// Copied, so later changes to the caller's dictionary do not alter what is passed on open.
		// It is cached even when Inspector values make the lookup below unneeded.
		m_cached_param_list = new Dictionary<DialogParamType, object>(param_list); // Cache the dictionary

		// Only load the dialog information from the data if the data was not previously defined
		if (m_dialog_prefab == null && m_dialog_resource_id == 0 && (m_on_click_resource_id == null || !m_on_click_resource_id.IsValid)) 
		{ 
			// Get the dialog from the parameter this game object listens for
			if (param_list.TryGetValue(m_parameter, out param))
			{
				// The parameter's runtime type decides which source field it fills; any other type
				// is ignored.
				if (param is GameObject)
				{
					m_dialog_prefab = param as GameObject;
				}
				else if (param is Legacy.ResourceManager.ResourceId)
				{
					m_dialog_resource_id = (Legacy.ResourceManager.ResourceId)param;
				}
                else if (param is ResourceID)
                {
                    m_on_click_resource_id = (ResourceID)param;
                }
				
				else
				{
				}
			}
		}
	}
		
	void IDialogCallbacks.on_create()
	{
	}
	void IDialogCallbacks.on_destroy()
	{
	}
	void IDialogCallbacks.on_enable()
	{
	}
	void IDialogCallbacks.on_disable()
	{
	}
	void IDialogCallbacks.on_showing()
	{
	}
	void IDialogCallbacks.on_shown()
	{
	}
	void IDialogCallbacks.on_covering()
	{
	}
	void IDialogCallbacks.on_covered()
	{
	}
	void IDialogCallbacks.on_uncovering()
	{
	}
	void IDialogCallbacks.on_uncovered()
	{
	}
	void IDialogCallbacks.on_hiding()
	{
	}
	void IDialogCallbacks.on_hidden()
	{
	}

	
	private void Awake()
	{ 
	}

	[Conditional("UNITY_EDITOR")]
	private void validity_checks()
	{
		if (m_dialog_prefab == null && m_dialog_resource_id == Legacy.ResourceManager.ResourceId.NO_RESOURCE_ID && m_parameter == DialogParamType.NONE)
		{
			UnityEngine.Debug.LogError("Either m_dialog_prefab, m_dialog_resource_id, or m_parameter needs to be set up!", this); 
		}
	}

	// There is no 'Start' method for this script, so this method is used to send data to all of the respective scripts.
	public static void init(DialogManager dialog_manager) 
	{
		s_dialog_manager = dialog_manager;
	}
	
	/// <summary>
	/// The order matters: a set prefab wins even if ids are also set. If on_parameters never ran,
	/// the cached list passed on is null.
	/// </summary>
	public void OnClick()
	{

		// 1) m_dialog_prefab
		if (m_dialog_prefab != null) 
		{
			s_dialog_manager.open_from_prefab(m_dialog_prefab, m_cached_param_list); 
		}	
		// 2) m_dialog_resource_id
		else if (m_dialog_resource_id != Legacy.ResourceManager.ResourceId.NO_RESOURCE_ID) 
		{
			s_dialog_manager.open_from_id(m_dialog_resource_id, m_cached_param_list);
		}
        // 3) m_on_click_resource_id
        else if (m_on_click_resource_id != null && m_on_click_resource_id.IsValid)
        {
            s_dialog_manager.open_from_id(m_on_click_resource_id, m_cached_param_list);
        }
	}
}
