using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drop-down list of the debug menu: clicking it opens a column of item labels under it; pressing an item makes it the
/// value and runs onChange. Each item is a label with a collider, so that NGUI presses (and OnClickRepeater) reach it;
/// its object is named after the entry, spaces and slashes as underscores (a name, not a path).
/// </summary>
public class GCPopupList : MonoBehaviour
{
	[SerializeField] private int m_item_width = 300;
	[SerializeField] private int m_item_height = 24;

	// the entries of the list, top to bottom
	public List<string> items = new List<string>();

	// run when an item is chosen
	public List<EventDelegate> onChange = new List<EventDelegate>();

	private string m_value = null;
	private GameObject m_drop_down_list = null;

	// the chosen item (null for none); choosing one runs onChange
	public string value
	{
		get { return m_value; }
		set
		{
			if (m_value == value)
			{
				return;
			}

			m_value = value;
			if (m_value != null)
			{
				EventDelegate.Execute(onChange);
			}
		}
	}

	public bool isOpen
	{
		get { return m_drop_down_list != null; }
	}

	// the open list (its children are the items)
	public GameObject DropDownList
	{
		get { return m_drop_down_list; }
	}

	public void OnClick()
	{
		if (isOpen)
		{
			Close();
		}
		else
		{
			open();
		}
	}

	public void Close()
	{
		if (m_drop_down_list != null)
		{
			Destroy(m_drop_down_list);
			m_drop_down_list = null;
		}
	}

	// world position of the label of an item
	public Vector3 get_label_position(int index)
	{
		return transform.TransformPoint(get_item_local_position(index));
	}

	public int get_background_width()
	{
		return m_item_width;
	}

	private Vector3 get_item_local_position(int index)
	{
		return new Vector3(0.0f, -(index + 1) * m_item_height, 0.0f);
	}

	private void open()
	{
		Close();

		m_drop_down_list = new GameObject("DropDownList");
		m_drop_down_list.layer = gameObject.layer;
		m_drop_down_list.transform.parent = transform;
		m_drop_down_list.transform.localPosition = Vector3.zero;
		m_drop_down_list.transform.localRotation = Quaternion.identity;
		m_drop_down_list.transform.localScale = Vector3.one;

		for (int i = 0; i < items.Count; ++i)
		{
			GameObject item_object = new GameObject(items[i].Replace(' ', '_').Replace('/', '_'));
			item_object.layer = gameObject.layer;
			item_object.transform.parent = m_drop_down_list.transform;
			item_object.transform.localPosition = get_item_local_position(i);
			item_object.transform.localRotation = Quaternion.identity;
			item_object.transform.localScale = Vector3.one;

			UILabel label = item_object.AddComponent<UILabel>();
			label.pivot = UIWidget.Pivot.TopLeft;
			label.width = m_item_width;
			label.height = m_item_height;
			label.text = items[i];

			BoxCollider item_collider = item_object.AddComponent<BoxCollider>();
			item_collider.center = new Vector3(m_item_width * 0.5f, -m_item_height * 0.5f, 0.0f);
			item_collider.size = new Vector3(m_item_width, m_item_height, 1.0f);

			PopupItem popup_item = item_object.AddComponent<PopupItem>();
			popup_item.init(this, items[i]);
		}
	}

	/// <summary>
	/// An item of the open list: a press chooses it.
	/// </summary>
	public class PopupItem : MonoBehaviour
	{
		private GCPopupList m_popup_list = null;
		private string m_item = null;

		public void init(GCPopupList popup_list, string item)
		{
			m_popup_list = popup_list;
			m_item = item;
		}

		private void OnPress(bool is_pressed)
		{
			if (is_pressed && m_popup_list != null)
			{
				m_popup_list.value = m_item;
			}
		}
	}
}
