using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// Weighted random choice with rubber-banding: the item chosen has its weight cut by the reduction factor, the
/// others grow by a percent of their weight plus a constant, up to their max. The adjusted weights are saved per key.
/// </summary>
public class WeightedRandomSelector
{
	public class Item
	{
		public float Weight;
		public float AdjustedWeight;
		public float MaxWeight;
		public bool Enabled;
		public float BonusMultiplier = 1.0f;

		public float ChanceWeight
		{
			get { return Enabled ? Mathf.Max(0.0f, AdjustedWeight * BonusMultiplier) : 0.0f; }
		}
	}

	private float m_reduction_factor;
	private float m_increase_percent;
	private float m_increase_constant;
	private Dictionary<string, Item> m_weight_table = new Dictionary<string, Item>();

	public WeightedRandomSelector(float reduction_factor, float increase_percent, float increase_constant)
	{
		m_reduction_factor = reduction_factor;
		m_increase_percent = increase_percent;
		m_increase_constant = increase_constant;
	}

	public Dictionary<string, Item> WeightTable
	{
		get { return m_weight_table; }
	}

	public void add_item(string id, float weight, float max_weight, bool enabled = false, float bonus_multiplier = 1.0f)
	{
		Item item = new Item();
		item.Weight = weight;
		item.AdjustedWeight = weight;
		item.MaxWeight = Mathf.Max(weight, max_weight);
		item.Enabled = enabled;
		item.BonusMultiplier = bonus_multiplier;
		m_weight_table[id] = item;
	}

	public void enable_item(string id, bool enabled)
	{
		Item item;
		if (m_weight_table.TryGetValue(id, out item))
		{
			item.Enabled = enabled;
		}
	}

	public void set_bonus_multiplier(string id, float bonus_multiplier)
	{
		Item item;
		if (m_weight_table.TryGetValue(id, out item))
		{
			item.BonusMultiplier = bonus_multiplier;
		}
	}

	/// <summary> Picks an enabled item by its adjusted weight (null if none has weight); updates the weights unless told not to. </summary>
	public string choose_item(bool update_weights_on_choice = true)
	{
		float total_weight = 0.0f;
		foreach (KeyValuePair<string, Item> kvp in m_weight_table)
		{
			total_weight += kvp.Value.ChanceWeight;
		}

		if (total_weight <= 0.0f)
		{
			return null;
		}

		string chosen_id = null;
		float pick = Random.Range(0.0f, total_weight);
		foreach (KeyValuePair<string, Item> kvp in m_weight_table)
		{
			float chance_weight = kvp.Value.ChanceWeight;
			if (chance_weight <= 0.0f)
			{
				continue;
			}

			chosen_id = kvp.Key;
			if (pick < chance_weight)
			{
				break;
			}

			pick -= chance_weight;
		}

		if (update_weights_on_choice && chosen_id != null)
		{
			update_weights(chosen_id);
		}

		return chosen_id;
	}

	/// <summary> The item just given out loses weight; every other enabled item gains some, up to its max. </summary>
	public void update_weights(string chosen_id)
	{
		foreach (KeyValuePair<string, Item> kvp in m_weight_table)
		{
			Item item = kvp.Value;
			if (kvp.Key == chosen_id)
			{
				item.AdjustedWeight = Mathf.Max(0.0f, item.AdjustedWeight * m_reduction_factor);
			}
			else if (item.Enabled)
			{
				item.AdjustedWeight = Mathf.Min(item.MaxWeight, item.AdjustedWeight + item.AdjustedWeight * m_increase_percent + m_increase_constant);
			}
		}
	}

	public void save_state(string save_key)
	{
		StringBuilder sb = new StringBuilder();
		foreach (KeyValuePair<string, Item> kvp in m_weight_table)
		{
			if (sb.Length > 0)
			{
				sb.Append(',');
			}

			sb.Append(kvp.Key).Append(':').Append(kvp.Value.AdjustedWeight.ToString(CultureInfo.InvariantCulture));
		}

		PlayerPrefs.SetString(save_key, sb.ToString());
	}

	public void load_state(string save_key)
	{
		string saved = PlayerPrefs.GetString(save_key, string.Empty);
		if (string.IsNullOrEmpty(saved))
		{
			return;
		}

		foreach (string entry in saved.Split(','))
		{
			int split = entry.LastIndexOf(':');
			if (split <= 0)
			{
				continue;
			}

			Item item;
			float adjusted_weight;
			if (m_weight_table.TryGetValue(entry.Substring(0, split), out item)
				&& float.TryParse(entry.Substring(split + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out adjusted_weight))
			{
				item.AdjustedWeight = Mathf.Min(item.MaxWeight, Mathf.Max(0.0f, adjusted_weight));
			}
		}
	}
}
