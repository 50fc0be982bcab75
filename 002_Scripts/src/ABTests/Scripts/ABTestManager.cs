using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;
using System.Reflection;
using System.Text;
using LeanplumSDK;



/// <summary>
/// Controls interaction with the LeanPlum A/B Testing Framework
/// http://www.leanplum.com/#home
/// </summary>
public class ABTestManager : Singleton<ABTestManager>
{
	// Structure for the Leanplum variable data
	public class ABVariableData
	{
		public string LeanplumName = string.Empty;
		public string LocalName = string.Empty;
		public object DefaultValue = null;
		public object Value = null;
		public object RawValue = null;

		public ABVariableData( string local_name )
		{
			LocalName = local_name;
		}

		public override string ToString()
		{
			return string.Format( "LocalName: {0}, LeanplumName: {1}, Value: {2}, RawValue: {3}",
				LocalName, LeanplumName, Value, RawValue );
		}
	}

	const string PLATFORM_ATTRIBUTE_KEY = "platform";
	const string CURRENT_VERSION_ATTRIBUTE_KEY = "current_version";
	const string FIRST_RUN_VERSION_ATTRIBUTE_KEY = "first_run_version";

	const string FIRST_RUN_VERSION_ATTRIBUTE_SAVE_KEY = "CT.Leanplum.FirstRunVersion";

	HashSet<string> m_disabled_event_names = new HashSet<string>();



    public ABTestManager()
    {
		// This needs to be done as early as possible to ensure that consumers can call functionality
		// in the actual manager.
		set_leanplum_sdk();
    }



	public bool Initialized { get; private set; }



	/// <summary>
	/// Initialized is set only after every step succeeds, so repeat calls return early, but a call
	/// that throws part-way leaves it false and a retry reruns every step.
	/// </summary>
	public void initialize( string advertiser_id, Dictionary<string, object> attributes = null )
	{
		if( Initialized )
			return;

		ABVariableFileOverrides.Instance.init();

		ABVariables.initialize();

		Leanplum.SetAppVersion( AppInfo.Instance.Version.ToString() );

		// With ad tracking enabled the advertiser id is the device id; otherwise the system unique
		// identifier is used.
		string device_id = DeviceUtilities.IsAdTrackingEnabled ? advertiser_id : DeviceUtilities.get_system_info_device_unique_identifier();

		Leanplum.SetDeviceId( device_id );

		if( Debug.isDebugBuild )
			Leanplum.SetAppIdForDevelopmentMode( AppIDs.LeanPlumID, AppIDs.LeanPlumDevelopmentKey );
		else
			Leanplum.SetAppIdForProductionMode( AppIDs.LeanPlumID, AppIDs.LeanPlumProductionKey );

		attributes = setup_core_user_attributes( attributes );

		if( Automation.Instance.IsEnabled )
			Leanplum.Start( advertiser_id, attributes );
		else
			Leanplum.Start( attributes );

		// Handlers are attached only after Start has been called.
		Leanplum.VariablesChangedAndNoDownloadsPending += on_variables_changed_and_no_downloads_pending_listener;
		Leanplum.VariablesChanged += on_variables_changed_listener;
		Leanplum.Started += on_started_listener;

		Initialized = true;
	}


	void set_leanplum_sdk()
	{
		// Keeps an SDK that was already assigned; runs from the constructor so the factory is set
		// before any consumer calls into the manager.
		if( LeanplumFactory.SDK != null )
			return;
			
		LeanplumFactory.SDK = new LeanplumAndroid();
		SocketUtilsFactory.Utils = new SocketUtils();
	}



	/// <summary>
	/// Fills the caller's dictionary in place and returns it; the three core keys overwrite any
	/// caller values under the same names.
	/// </summary>
	Dictionary<string, object> setup_core_user_attributes( Dictionary<string, object> attributes )
	{
		if( attributes == null )
			attributes = new Dictionary<string, object>();

		// This value will only be set once across all device restarts.
		if( PlayerPrefs.HasKey( FIRST_RUN_VERSION_ATTRIBUTE_SAVE_KEY ) == false )
		{
			PlayerPrefs.SetFloat( FIRST_RUN_VERSION_ATTRIBUTE_SAVE_KEY, AppInfo.Instance.Version );
			PlayerPrefs.Save();

		}

		// Read back from PlayerPrefs even on first run, so the attribute always matches the stored
		// float.
		attributes[ FIRST_RUN_VERSION_ATTRIBUTE_KEY ] = PlayerPrefs.GetFloat( FIRST_RUN_VERSION_ATTRIBUTE_SAVE_KEY );
		attributes[ CURRENT_VERSION_ATTRIBUTE_KEY ] = AppInfo.Instance.Version;
		attributes[ PLATFORM_ATTRIBUTE_KEY ] = get_platform_attribute();

		return attributes;
	}

	/// <summary>
	/// Update user specific information on the server that can be used to better target the user.
	/// You typically use the setUserId, setUserAttributes and setDeviceAttributes calls once at the
	/// beginning of the app’s lifecycle, but you can also use them to update information about the
	/// user as necessary.
	/// </summary>
	/// <param name="attributes"></param>
	public void set_user_attributes( Dictionary<string, object> attributes )
	{
		if( Initialized == false )
			return;

		Leanplum.SetUserAttributes( attributes );
	}


	/// <summary>
	/// Update the current user's user id. User id is meant to be the user's saved credentials, so it should stay
	/// the same every time the user starts the app, but it persist across changes (can be null)
	/// </summary>
	/// <param name="user_id">User identifier.</param>
	public void set_user_id( string user_id )
	{
		Leanplum.SetUserId( user_id );
		Leanplum.ForceContentUpdate();
	}


	/// <summary>
	/// Sets the timeouts used by Leanplum.Start and Var.ValueChanged.
	/// </summary>
	/// <remarks>
	/// You will have to call setNetworkTimeout before Leanplum.start() or
	/// Var.defineVar().
	/// </remarks>
	/// <param name="start_timeout_seconds">The Leanplum.Start call timeout in seconds. </param>
	/// <param name="download_timeout_seconds">The file download timeout in seconds.</param>
	public void set_network_timeout( int start_timeout_seconds, int download_timeout_seconds )
	{
		Leanplum.SetNetworkTimeout( start_timeout_seconds, download_timeout_seconds );
	}

	private string get_platform_attribute()
	{
		// The editor reports "Standalone" whatever the build target; Android is split into store
		// names.
		if( Application.isEditor )
			return "Standalone";

		if( Platforms.platform == Platform.Android )
		{
			if( Platforms.IsAmazon )
				return "Amazon";
			else
				return "GooglePlay";
		}
		else
			return Platforms.platform.ToString();
	}

	void on_variables_changed_and_no_downloads_pending_listener()
	{
		check_for_disabled_events();

		// Runs after the disabled-event set is refreshed, so handlers already see the new
		// is_event_enabled results.
		if( s_on_downloads_finished != null )
			s_on_downloads_finished();
	}

	/// <summary>
	/// Splits a comma list with no trimming, skipping empty entries: "a,,b" adds {"a","b"}, "a, b"
	/// adds {"a"," b"}. Names are only ever added, so dropping one from the variable does not
	/// re-enable it.
	/// </summary>
	void check_for_disabled_events()
	{
		string events_to_disable = ABVariables.LEANPLUM_DISABLED_EVENTS.Value;

		if( string.IsNullOrEmpty( events_to_disable ) == false )
		{
			foreach( string single_event in events_to_disable.Split( ',' ) )
			{
				if( string.IsNullOrEmpty( single_event ) )
					continue;
				
				m_disabled_event_names.Add( single_event );
			}
		}
	}

	void on_variables_changed_listener()
	{
		Metrics.OnInitializedEvent += metrics_on_initialized_listener;
	}
		
	void metrics_on_initialized_listener()
	{
		// Just-in-time metrics: Instrumentation (what do we really know about the user, historically).
		List<string> variable_details = get_all_variables_as_json( 1400, VariableValueType.Dashboard );

		// Each chunk is sent as its own event so no payload exceeds the character limit.
		foreach( var variable_detail in variable_details )
		{
			Metrics.track_event( new MetricEventData( 
				"Variables", "ABTest", new Dictionary<string, string>() {
					{ "AdditionalData",  variable_detail }
				}), MetricsLevel.Vital );
		}
	}



	public bool is_event_enabled( string event_name )
	{
		if( m_disabled_event_names != null )
			return m_disabled_event_names.Contains( event_name ) == false;

		return true;
	}

	void on_started_listener( bool success )
	{

	}


	#region Public Methods
	/// <summary>
	/// Advances to a specified game state.
	/// The current state will update to the latest assigned variant for the user.
	/// </summary>
	/// <param name="state_name">State name</param>
	public void advance_to_state( string state_name )
	{
		if( Initialized == false )
			return;

		Leanplum.AdvanceTo( state_name );
	}

	/// <summary>
	/// Advances to a specified game state.
	/// The current state will update to the latest assigned variant for the user.
	/// </summary>
	/// <param name="state_name">State name</param>
	/// <param name="parameters">State parameters</param>
	public void advance_to_state( string state_name, Dictionary<string, object> parameters )
	{
		if( Initialized == false )
			return;

		Leanplum.AdvanceTo( state_name, parameters );
	}
	#endregion Public Methods



	public void advance_to_state( string state_name, string info )
	{
		if( Initialized == false )
			return;

		Leanplum.AdvanceTo( state_name, info );
	}

	public void advance_to_state( string state_name, string info, Dictionary<string, object> parameters )
	{
		if( Initialized == false )
			return;

		Leanplum.AdvanceTo( state_name, info, parameters );
	}

	/// <summary>
	/// Pause activity, begin displaying a paused state (timers, daily bonuses, etc).
	/// </summary>
	public void begin_pause_state()
	{
		if( Initialized == false )
			return;
		
		Leanplum.PauseState();
	}

	/// <summary>
	/// Resume activity, conclude the current paused state.
	/// </summary>
	public void end_pause_state()
	{
		if( Initialized == false )
			return;
		
		Leanplum.ResumeState();
	}

	// Provides detailed retrieval of all ABVariables in the system via introspection. This method is used by various
	// other routines, namely the one that reports historical state to the instrumentation system so that we are aware
	// of the different ABTest states that we are in.
	// This method is also used to see if the ABVariable editor is pre-populated with parsed ABVariable class data for
	// easy code generation.
	public static List<ABVariableData> get_all_ab_variable_data()
	{
		List<ABVariableData> all_variable_data = new List<ABVariableData>();

		// Any reflection exception ends the scan; whatever was collected before it is still
		// returned.
		try
		{
			// Get all of the fields in the ABVariables class (the ABVariables are defined as static methods in that class).
			FieldInfo[] field_info = typeof( ABVariables ).GetFields( BindingFlags.Public | BindingFlags.Static | BindingFlags.NonPublic );

			foreach( var field in field_info )
			{
				// Get the ab variable object from the ABVariables class.
				var ab_variable_obj = field.GetValue( null );

				if( ab_variable_obj == null )
					continue;

				// A string field also counts as IEnumerable<char>; its chars are neither array nor
				// ABVariableBase, so it adds nothing.
				bool check_for_array = is_assignable_to_generic_type( field.FieldType, typeof( IEnumerable<> ) );

				// Check to see if the ABVariable object is a IEnumerable object (i.e. an ABVariableArray or an ABVariableDict)
				if( check_for_array )
				{
					var e = ab_variable_obj as IEnumerable;

					if( e != null )
					{
						// For dictionaries the values are scanned, not the key/value entries.
						var d = ab_variable_obj as IDictionary;

						if( d != null )
						{
							e = d.Values;
						}
						
						foreach( var ab_variable in e )
						{
							if( is_assignable_to_generic_type( ab_variable.GetType(), typeof( ABVariableArray<> ) ) )
							{
								parse_ab_variable_info( ab_variable, field.Name, all_variable_data, true );
							}
							else if( ab_variable is ABVariableBase )
							{
								parse_ab_variable_info( ab_variable, field.Name, all_variable_data );
							}
						}
					}
				}
				else if( is_assignable_to_generic_type( field.FieldType, typeof( ABVariable<> ) ) )
				{
					parse_ab_variable_info( ab_variable_obj, field.Name, all_variable_data );
				}
				else if( is_assignable_to_generic_type( field.FieldType, typeof( ABVariableArray<> ) ) )
				{
					parse_ab_variable_info( ab_variable_obj, field.Name, all_variable_data, true );
				}
			}
		}
		catch( Exception )
		{
		}

		return all_variable_data;
	}

	/// <summary>
	/// Returns null when the property is absent or has no getter. NonPublic is needed because
	/// RawValue and the Unparsed properties are protected.
	/// </summary>
	static object get_property_value( object ab_variable_obj, string field_name, string property_name )
	{
		object property_value;	
		PropertyInfo prop_info = ab_variable_obj.GetType().GetProperty( property_name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance );

		if( prop_info == null )
		{
			return null;
		}

		property_value = null;

		var m = prop_info.GetGetMethod( true );

		if( m != null )
		{
			property_value = m.Invoke( ab_variable_obj, null );
		}

		if( property_value == null )
		{
			return null;
		}

		return property_value;
	}

	/// <summary>
	/// An entry is dropped if its name is empty or any of default, value or raw value is null.
	/// Arrays report their comma-joined strings instead of parsed arrays.
	/// </summary>
	static void parse_ab_variable_info( object ab_variable_obj, string field_name, List<ABVariableData> all_variable_data, bool is_array = false )
	{
		ABVariableData var_data = new ABVariableData( field_name );

		var_data.LeanplumName = get_property_value( ab_variable_obj, field_name, "Name" ) as string;

		if( string.IsNullOrEmpty( var_data.LeanplumName ) == true )
			return;

		var_data.DefaultValue = get_property_value( ab_variable_obj, field_name, is_array ? "UnparsedDefaultValue" : "DefaultValue" );

		if( var_data.DefaultValue == null )
			return;

		var_data.Value = get_property_value( ab_variable_obj, field_name, is_array ? "UnparsedValue" : "Value" );

		if( var_data.Value == null )
			return;

		var_data.RawValue = get_property_value( ab_variable_obj, field_name, "RawValue" );

		if( var_data.RawValue == null )
			return;

		all_variable_data.Add( var_data );
	}

	// This method just outputs all of the data associated with the AB variables that we've defined for the ABTests.
	public static void debug_log_variable_values()
	{
		StringBuilder sb = new StringBuilder();

		var all_variable_data = get_all_ab_variable_data();

		foreach( var var_data in all_variable_data )
		{
			sb.Append( var_data.LocalName + " = " + var_data.LeanplumName + ": " + Metrics.object_to_formatted_json_string( var_data.Value, string.Empty ) + "\n" );
		}
	}

	public enum VariableValueType
	{
		Dashboard,
		Local,
		CodeDefault,
	}

	/// <summary>
	/// Get a json data dict string of the variables available. Format is:
	/// [[Name,Value],[Name,Value],...]
	/// </summary>
	/// <param name="character_limit"> Character limit for each string.</param>
	/// <param name="value_type"> Which value (Dashboard Value, Local Value or Code Default Value).</param>
	/// <returns>Value.</returns>
	public static List<string> get_all_variables_as_json( int character_limit = Int32.MaxValue, VariableValueType value_type = VariableValueType.Dashboard )
	{
		var all_variable_data = get_all_ab_variable_data();

		List<string> json_results = new List<string>();
		StringBuilder sb = new StringBuilder();

		foreach( var var_data in all_variable_data )
		{
			string key = JSONUtility.encode_json( var_data.LeanplumName );
			string value = string.Empty;

			if( value_type == VariableValueType.Dashboard )
			{
				value = JSONUtility.encode_json( var_data.RawValue );
			}
			else if( value_type == VariableValueType.Local )
			{
				value = JSONUtility.encode_json( var_data.Value );
			}
			else if( value_type == VariableValueType.CodeDefault )
			{
				value = JSONUtility.encode_json( var_data.DefaultValue );
			}

			string kvp = string.Format( "{0}:{1}", key, value );
			// The extra 3 reserves the trailing comma plus the two braces. With limit 20 and
			// 8-char pairs: 0+11 and 9+11 fit, so "{" plus 17 chars plus "}" is 19; the third pair
			// (18+11) starts a new string.
			int cur_length = kvp.Length + 3;

			// A single pair longer than limit minus 3 is silently left out.
			if( cur_length > character_limit )
			{
				// Key/value pair exceeds maximum size; skipping.
			}
			else if( ( sb.Length + cur_length ) <= character_limit )
			{
				sb.Append( kvp );
				sb.Append( "," );
			}
			else	// There's not room for this key/value pair so we're going to start building a new string.
			{
				// Drops the trailing comma before closing the object.
				if( sb.Length > 0 )
					sb.Length--;

				json_results.Add( "{" + sb.ToString() + "}" );

				sb.Length = 0;

				sb.Append( kvp );
				sb.Append( "," );
			}
		}

		if( sb.Length > 0 )
		{
			sb.Length--;
			json_results.Add( "{" + sb.ToString() + "}" );
		}

		return json_results;
	}
		
	// Determines if a given type implements a specific interface
	public static bool is_assignable_to_generic_type( Type given_type, Type generic_type )
	{
		var interfaces = given_type.GetInterfaces();

		foreach( var it in interfaces )
		{
			if( it.IsGenericType && it.GetGenericTypeDefinition() == generic_type )
				return true;
		}

		if( given_type.IsGenericType && given_type.GetGenericTypeDefinition() == generic_type )
			return true;

		Type baseType = given_type.BaseType;

		if( baseType == null )
			return false;

		return is_assignable_to_generic_type( baseType, generic_type );
	}

	/// <summary>
	/// Walks the base types because GetField with NonPublic does not return private fields declared
	/// on a base class. NonPublic is always added; returns null when no type in the chain declares
	/// the field.
	/// </summary>
	public static FieldInfo get_private_field_in_hierarchy( Type type, string field_name, BindingFlags flags = BindingFlags.Instance )
	{
		FieldInfo field_info = null;

		while( type != null )
		{
			field_info = type.GetField( field_name, flags | BindingFlags.NonPublic );

			if( field_info != null )
				break;

			type = type.BaseType;
		}

		return field_info;
	}

	/// <summary>
	/// Event for downloads being finished and the variable start variable being accessible
	/// </summary>
	public static event Action OnDownloadsFinished
	{
		add{ s_on_downloads_finished += value; }
		remove{ s_on_downloads_finished -= value; }
	}
	static Action s_on_downloads_finished = null;
}
