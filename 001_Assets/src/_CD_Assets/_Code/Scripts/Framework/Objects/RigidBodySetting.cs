/*
 * Captures one Rigidbody property as a type and a string, and writes such a pair back onto a
 * Rigidbody, so settings can be set in the inspector or snapshotted and restored. get_setting
 * turns the value into text, and set_setting parses it back, leaving the body unchanged when
 * parsing fails.
 */
using UnityEngine;
using System;
using System.Globalization;

[Serializable]
public class RigidBodySetting 
{
	/// <summary>
	/// Unity serializes enum fields by number, so renumbering these members would remap settings
	/// already saved in assets.
	/// </summary>
	[Serializable]
	public enum SettingType
	{
		Default = 0,
		Mass = 1,
		Drag = 2,
		AngularDrag = 3,
		UseGravity = 4,
		IsKinematic = 5,
		Interpolate = 6,
		CollisionDetection = 7,
		Constraints = 8,
	}

	/// <summary>
	/// Zero is Default, for which get_setting leaves Value null and set_setting changes nothing.
	/// </summary>
	[SerializeField] private SettingType m_type = 0;
	[SerializeField] private string m_value = null;
	
	public SettingType Type
	{
		get
		{
			return m_type;
		}
		private set
		{
			m_type = value;
		}
	}
	
	public string Value
	{
		get
		{
			return m_value;
		}
		private set
		{
			m_value = value;
		}
	}

	public static RigidBodySetting get_setting(Rigidbody rigid_body, SettingType type)
	{
		if(rigid_body == null)
		{
			return null;
		}

		RigidBodySetting ret = new RigidBodySetting();
		ret.Type = type;
		switch(type)
		{
			case SettingType.Mass:
				// Invariant culture keeps '.' as the decimal point, so this text parses back in
				// set_setting whatever the device locale.
				ret.Value = rigid_body.mass.ToString(CultureInfo.InvariantCulture);
				break;
			case SettingType.Drag:
				ret.Value = rigid_body.drag.ToString(CultureInfo.InvariantCulture);
				break;
			case SettingType.AngularDrag:
				ret.Value = rigid_body.angularDrag.ToString(CultureInfo.InvariantCulture);
				break;
			case SettingType.UseGravity:
				// bool.ToString gives "True" or "False", which bool.Parse reads back without
				// regard to case.
				ret.Value = rigid_body.useGravity.ToString();
				break;
			case SettingType.IsKinematic:
				ret.Value = rigid_body.isKinematic.ToString();
				break;
			case SettingType.Interpolate:
				// Interpolation and collision mode are stored by enum member name.
				ret.Value = rigid_body.interpolation.ToString();
				break;
			case SettingType.CollisionDetection:
				ret.Value = rigid_body.collisionDetectionMode.ToString();
				break;
			case SettingType.Constraints:
				// Constraints is a flags enum stored as its number: FreezePositionX plus
				// FreezePositionZ is 2 + 8, stored as "10", which Enum.Parse accepts.
				ret.Value = ((int)rigid_body.constraints).ToString();
				break;
			default:
				break;
		}
		return ret;
	}

	public static void set_setting(Rigidbody rigid_body, RigidBodySetting setting)
	{
		if(rigid_body == null)
		{
			return;
		}
		if(setting == null)
		{
			return;
		}

		switch(setting.Type)
		{
			case SettingType.Mass:
				
				float temp_mass = 0.0f;
				try
				{
					// A null or malformed Value throws here, and the catch breaks out of the
					// switch, so mass stays untouched. Every case below handles failures the same
					// way.
					temp_mass = float.Parse(setting.Value, CultureInfo.InvariantCulture);
				}
				catch(Exception)
				{
					break;
				}
				
				rigid_body.mass = temp_mass;
				break;
			case SettingType.Drag:
				
				float temp_drag = 0.0f;
				try
				{
					temp_drag = float.Parse(setting.Value, CultureInfo.InvariantCulture);
				}
				catch(Exception)
				{
					break;
				}
				
				rigid_body.drag = temp_drag;
				break;
			case SettingType.AngularDrag:
				
				float temp_angular_drag = 0.0f;
				try
				{
					temp_angular_drag = float.Parse(setting.Value, CultureInfo.InvariantCulture);
				}
				catch(Exception)
				{
					break;
				}
				
				rigid_body.angularDrag = temp_angular_drag;
				break;
			case SettingType.UseGravity:
				
				bool temp_use_grav = true;
				try
				{
					temp_use_grav = bool.Parse(setting.Value);
				}
				catch(Exception)
				{
					break;
				}
				
				rigid_body.useGravity = temp_use_grav;
				break;
			case SettingType.IsKinematic:
				
				bool temp_is_kinematic = false;
				try
				{
					temp_is_kinematic = bool.Parse(setting.Value);
				}
				catch(Exception)
				{
					break;
				}
				
				rigid_body.isKinematic = temp_is_kinematic;
				break;
			case SettingType.Interpolate:
				
				RigidbodyInterpolation interpolate = RigidbodyInterpolation.None;
				try
				{
					// Enum.Parse takes a member name or a numeric string. An unknown name throws
					// and leaves interpolation unchanged.
					interpolate = (RigidbodyInterpolation)((int)Enum.Parse(typeof(RigidbodyInterpolation), setting.Value));
				}
				catch(Exception)
				{
					break;
				}
				
				rigid_body.interpolation = interpolate;
				break;
			case SettingType.CollisionDetection:
				
				CollisionDetectionMode collision_detection = CollisionDetectionMode.Discrete;
				try
				{
					collision_detection = (CollisionDetectionMode)((int)Enum.Parse(typeof(CollisionDetectionMode), setting.Value));
				}
				catch(Exception)
				{
					break;
				}
				
				rigid_body.collisionDetectionMode = collision_detection;
				break;
			case SettingType.Constraints:
				
				RigidbodyConstraints constraints = RigidbodyConstraints.None;
				try
				{
					constraints = (RigidbodyConstraints)((int)Enum.Parse(typeof(RigidbodyConstraints), setting.Value));
				}
				catch(Exception)
				{
					break;
				}
				
				rigid_body.constraints = constraints;
				break;
			default:
				break;
		}
	}
}
