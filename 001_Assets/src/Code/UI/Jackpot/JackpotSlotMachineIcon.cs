/*
 * Holds one slot icon's type, sprite and selection weight. WeightType is static and shared by
 * every icon, so switching it to FreeSpinsSequence drops the weight of each excluded icon to zero
 * at once.
 */
using UnityEngine;

public class JackpotSlotMachineIcon : MonoBehaviour, IWeightedObject
{
	[SerializeField]
	private JackpotSlotMachineIconType m_icon_type;
	[SerializeField]
	private Sprite m_sprite;
	[SerializeField]
	private bool m_excluded_from_free_spins_sequence;
	[SerializeField]
	private float m_weight = 1.0f;

    public static JackpotSlotMachineWeightType WeightType { get; set; }

	public JackpotSlotMachineIconType IconType
	{
		get
		{
			return m_icon_type;
		}
	}

	public Sprite Sprite
	{
		get
		{
			return m_sprite;
		}
	}

	public float Weight
	{
		get
		{
			if (WeightType == JackpotSlotMachineWeightType.FreeSpinsSequence &&
			    m_excluded_from_free_spins_sequence)
			{
				return 0.0f;
			}

			return m_weight;
		}
	}
}
