using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Class associated with the ResourceRecords.asset file, it serves as an ID mapper into the
/// asset folders.
/// </summary>
public class ResourceRecords : ScriptableObject 
{
	// -------------------------------------------------------------------------------
	// ResourceMetaData
	// -------------------------------------------------------------------------------

	// Class designed to hold the ID to Path / File Extension (if separated during entry)
	// mapping
	[Serializable]
	class ResourceMetaData
	{
		/// <summary>
		/// ID has a private setter, so only the constructor or deserialized data sets it.
		/// </summary>
		[SerializeField]
		private string 			m_path = null;
		[SerializeField]
		private string			m_file_extension = null;
		[SerializeField]
		private int				m_id; 
	   	
		public ResourceMetaData(int id, string path, string file_extension)
		{
			this.ID = id;
			this.Path = path;
			this.FileExtension = file_extension;
		}
        	
		public string Path
		{
			get { return this.m_path; }
			set { this.m_path = value; }
		}
		public string FileExtension
		{
			get { return this.m_file_extension; }
			set { this.m_file_extension = value; }
		}
		public int ID
		{
			get { return this.m_id; }
			private set { this.m_id = value; }
		}
	} // end ResourceMetaData 
	
	// -------------------------------------------------------------------------------
	// Data
	// -------------------------------------------------------------------------------
	private const string ASSET_FILE_NAME							= "ResourceRecords";
	/// <summary>
	/// Loaded lazily from a Resources asset named by ASSET_FILE_NAME.
	/// </summary>
	private static ResourceRecords s_instance						= null;
	
	[SerializeField]
	private List<ResourceMetaData> m_resources						= null;
	
	/// <summary>
	/// Built only by init and only in play mode; it is not serialized.
	/// </summary>
	private Dictionary<int,string> m_resource_dictionary			= new Dictionary<int, string>();
	
	// -------------------------------------------------------------------------------
	// Public
	// -------------------------------------------------------------------------------
	public static ResourceRecords Instance
	{
		get
		{
			// one-time load
			if (s_instance == null)
			{
				// If the asset is missing, s_instance stays null, so every access retries the load
				// and logs again.
				s_instance = UnityEngine.Resources.Load(ASSET_FILE_NAME) as ResourceRecords;
				
				if( s_instance == null )
					Debug.LogError("ResourceRecords.asset does not exists!");
				else if(Application.isPlaying)
				{
					// construct the runtime mapping
					s_instance.init();
				}
			}
				
			return s_instance;
		}
	}
	
	// Returns the path associated with the resource ID
	public string get_path(ResourceID resource_id)
	{
		if( resource_id == null )
			return null;
			
		return get_path(resource_id.ID);
	}

	// Returns the path associated with the given Id.
	public string get_path(int id)
	{
		// The dictionary is filled only while playing, so edit mode searches the serialized list
		// on every call.
		if( Application.isPlaying )
		{
			string path = null;
			if( m_resource_dictionary.TryGetValue(id, out path) )
				return path;
		}
		else
		{
			// editor hack, just use the limited resource query this time
			ResourceMetaData meta_data = m_resources.FirstOrDefault(r => r.ID == id);
			if( meta_data != null )
				return meta_data.Path;
		}
		
		return null;
	}
	
	// -------------------------------------------------------------------------------
	// Private
	// -------------------------------------------------------------------------------
	// next time anything references this asset, initialize
	// the mapped dictionary.
	private void init()
	{
		// our asset should never be null
		foreach (ResourceMetaData data in m_resources)
		{
			// Duplicate ids keep the last record's path instead of throwing; a null list throws
			// here.
			m_resource_dictionary[data.ID] = data.Path;
		}
	}
} // end ResourceRecords
