/*
 * Holds a serialized resource reference: a numeric id together with a preload count and a backup
 * path and extension. These values are set only through Unity serialization or by copying another
 * instance, and the properties expose them read-only.
 */
using UnityEngine;
using System;

/// <summary>
/// Class prepared for external data, we keep the structure for
/// later implementation.
/// </summary>
[Serializable]
public class ResourceID 
{
	// -------------------------------------------------------------------------------
	// Data
	// -------------------------------------------------------------------------------
	[SerializeField]
	private int m_id; 
	/// <summary>
	/// Read through PreloadCount; a value of zero or less means no instances are created ahead of
	/// time.
	/// </summary>
	[SerializeField]
	private int m_preload_count;
	[SerializeField]
	private string m_backup_recovery_path;
	[SerializeField]
	private string m_backup_recovery_extension;
	
	// -------------------------------------------------------------------------------
	// Public
	// -------------------------------------------------------------------------------
	public int			ID					{ get { return this.m_id; } }
	public int			PreloadCount		{ get { return this.m_preload_count; } }
	/// <summary>
	/// Only positive ids count as valid, so both 0 and negative values are rejected.
	/// </summary>
	public bool			IsValid				{ get { return this.m_id > 0; } }
	public string		BackupRecoveryPath	{ get { return this.m_backup_recovery_path; } }
	public string		BackupRecoveryExtension	{ get { return this.m_backup_recovery_extension; } }
	
	// copy the from the passed resource id to itself
	public void copy(ResourceID resource_id)
	{
		// Overwrites all four fields with the source's values; passing null throws on this first
		// access.
		this.m_id = resource_id.m_id;
		this.m_preload_count = resource_id.m_preload_count;
		this.m_backup_recovery_path = resource_id.m_backup_recovery_path;
		this.m_backup_recovery_extension = resource_id.m_backup_recovery_extension;
	}
}
