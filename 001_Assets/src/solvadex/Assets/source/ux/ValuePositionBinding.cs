/*
 * Moves each listed Transform to its NewPosition when the bound bool is true and back to
 * OldPosition when false, in local or world space per entry.
 */
using UnityEngine;
using System.Diagnostics;

public class ValuePositionBinding : ValueBoolBinding
{
    enum PositionType
    {
        Local,
        Global
    }

    /// <summary>
    /// Serializable so the entries can be edited in the inspector as an array.
    /// </summary>
    [System.Serializable]
    class PositionChangeData
    {
        public Transform Transform;
        public Vector3 OldPosition = MathHelper.VECTOR3_ZERO;
        public Vector3 NewPosition = MathHelper.VECTOR3_ZERO;
        public PositionType PositionType;
    }

    [SerializeField] PositionChangeData[] m_position_changes;

    [Conditional("DEBUG")]
    [Conditional("UNITY_EDITOR")]
    void validity_checks()
    {
    }

    public override void Awake()
    {
        base.Awake();
    }

    protected override void trigger_binding(GameObject game_object, bool enabled_status)
    {
        for (int i = 0; i < m_position_changes.Length; i++ )
        {
            PositionChangeData position_data = m_position_changes[i];
            // Both positions are fixed data, so the move is absolute; the Transform's current
            // position is not read.
            Vector3 new_position = enabled_status ? position_data.NewPosition : position_data.OldPosition;
            if( position_data.PositionType == PositionType.Local ) 
                position_data.Transform.localPosition = new_position;
            else
                position_data.Transform.position = new_position;
        }
    }
} // end of class ValuePositionBinding
