using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// Base class for all proprietary social server calls.
/// This will handle all basic requirements of packaging a server call
/// from the gathering of parameters to building the url to sending it to 
/// handling the response including checking returned data against what it
/// was sent.
/// </summary>
public abstract class GCSocialCall
{
    // constant values
    protected const string DATA_KEY = "data";
    protected const string KEY_KEY = "key";
    protected const string APPID_KEY = "appid";
    protected const string NONCE_KEY = "nonce";

    protected const string KEY_STR_COMMA = ",\"key\"";
    protected const string KEY_STR_NO_COMMA = "\"key\"";
    protected const int KEY_STR_REMAIN_LEN = 16;

    protected const string QUERY_DELIMITER = "?";
    protected const string QUERY_PARAM_DELIMITER = "&";
    protected const string QUERY_PARAM_ASSIGN = "=";

    protected const string ACCEPTS_HEADER = "Accepts";
    protected const string CONTENT_HEADER = "Content-type";
    protected const string ACCEPTS_TYPE = "application/json";
    protected const string CONTENT_TYPE = "application/json";

    // response constant values
    protected const string ERROR_STR_KEY = "errorstr";
    protected const string SUCCESS_KEY = "success";
    protected const string ERROR_KEY = "err";
    protected const string ERROR_CODE = "code";
    protected const string ERROR_MSG = "msg";

    // Required for the master SocialApi
    protected const string GET_NONCE_KEY = "get_nonce";
    protected const string ADVERTISING_ID_KEY = "AdvertiserId";
    protected const string VENDOR_ID_KEY = "VendorId";
    protected const string PLAYER_ID_KEY = "PlayerId";
    protected const string SECONDARY_PLAYER_IDS_KEY = "SecondaryPlayerIds";
    protected const string SERVER_TIME_KEY = "Timestamp";
    protected const string REQUIRE_NONCE_KEY = "rn";
    protected const string REQUIRE_GCUSER_KEY = "ru";
    protected const string ACTION_KEY = "ActionType";

    protected const string BASE_RELEASE_SERVER_URL = "https://socialapi.example/";
    protected const string BASE_DEV_SERVER_URL = "https://socialapi-dev.example/";

    /// <summary>
    /// Holds each call from Connect until a response handler removes it. Both handlers remove it,
    /// so an override of server_call_succeeded must end in one of those paths.
    /// </summary>
    protected static ArrayList s_call_instances = new ArrayList();

    // event callback system
    protected System.Action<object> m_call_finished;
    /// <summary>
    /// Nothing in this class raises this event; subclasses invoke m_call_finished.
    /// </summary>
    public event System.Action<object> OnFinished
    {
        add { m_call_finished += value; }
        remove { m_call_finished -= value; }
    }

    protected Hashtable m_server_params = new Hashtable();
    protected Hashtable m_server_data = new Hashtable();

    // Get Server game data
    public DateTime ServerTime { get; protected set; }

    public string PlayerId { get; set; }
    public Dictionary<string, string> SecondaryPlayerIds { get; set; }
    /// <summary>
    /// Static: shared by every call. A call that requires a user needs at least one of these two.
    /// </summary>
    public static string AdvertiserId { get; set; }
    public static string VendorId { get; set; }

    // get and set params/data/url 
    public Hashtable Params { get { return m_server_params; } set { if (null == value) { return; }; m_server_params = value; } }
    public Hashtable Data { get { return m_server_data; } set { if (null == value) { return; }; m_server_data = value; } }

    // for url other than release
    private string m_server_url = string.Empty;
    /// <summary>
    /// Connect reads ServerUrl, not this. This only reports the dev or release address according to
    /// the build type.
    /// </summary>
    public string BaseUrl
    {
        get
        {
            // If running on editor or dev device build use the test server automatically
            if (Debug.isDebugBuild)
            {
                return BASE_DEV_SERVER_URL;
            }

            return BASE_RELEASE_SERVER_URL;
        }
    }
    public string ServerUrl { get { return m_server_url; } set { m_server_url = value; } }

    // underlying http request used
    protected HttpCallRequest m_request;

    // constructor
    public GCSocialCall(string server_url = "", Hashtable query_params = null, Hashtable server_data = null)
    {
        if (null != query_params)
        {
            Params = query_params;
        }

        if (null != server_data)
        {
            Data = server_data;
        }

        if (!string.IsNullOrEmpty(server_url))
        {
            ServerUrl = server_url;
        }
    }

    // require
    protected abstract void process_server_response(Hashtable ret_data);
    protected abstract bool RequireGCUser();

    /// <summary>
    /// Returns false without sending when ServerUrl is empty, or when a user is required and both
    /// static ids are empty.
    /// </summary>
    protected bool Connect()
    {
        if (string.IsNullOrEmpty(ServerUrl))
        {
            return false;
        }

        if (RequireGCUser() && string.IsNullOrEmpty(AdvertiserId) && string.IsNullOrEmpty(VendorId))
        {
            return false;
        }

        // sets the appid which every server call receives
        m_server_params[APPID_KEY] = AppIDs.InternalCrossPromotionID;

        if(RequireGCUser())
        {
            // The flag travels as "True" in the query, and that text also becomes a hashed key.
            m_server_params[REQUIRE_GCUSER_KEY] = true;
    
            m_server_data[ADVERTISING_ID_KEY] = AdvertiserId;
            m_server_data[VENDOR_ID_KEY] = VendorId;
        }

        if (!string.IsNullOrEmpty(PlayerId))
        {
            // PlayerId and the ids above are written into Data itself, so they stay on the
            // caller's table after the call.
            m_server_data[PLAYER_ID_KEY] = PlayerId;
        }

        // Entries with an empty key or value are skipped; {"gp":"123"} becomes "gp_123". A
        // non-null empty dictionary still sends an empty list.
        if (null != SecondaryPlayerIds)
        {
            // Gather the secondary playerIDs into a list
            List<string> secondaryList = new List<string>();

            for (int i = 0; i < SecondaryPlayerIds.Count; ++i)
            {
                KeyValuePair<string, string> playerId = SecondaryPlayerIds.ElementAt(i);

                if (string.IsNullOrEmpty(playerId.Key) || string.IsNullOrEmpty(playerId.Value))
                {
                    continue;
                }
                secondaryList.Add(playerId.Key + "_" + playerId.Value);
            }
            m_server_data[SECONDARY_PLAYER_IDS_KEY] = secondaryList;
        }

        m_request = new HttpCallRequest();

        // clone an instance of the server_data so we can add server time if it's missing
        // This is just for crypting keys, it won't be modifying the package passed by the caller
        Hashtable clonedPostData = new Hashtable(m_server_data);

        // A Timestamp supplied by the caller is kept; otherwise the current one is added to the
        // clone only.
        if (!clonedPostData.Contains(SERVER_TIME_KEY))
        {
            clonedPostData.Add(SERVER_TIME_KEY, DateTimeUtilities.get_epoch_utc_timestamp());
        }

        // The clone is what gets sent, so the body always has at least a Timestamp and is always
        // posted.
        var data_str = clonedPostData.to_json();
        // keyed entries
        m_request.HttpMethod = HttpCallRequest.HttpMethods.POST;
        m_request.DataStr = data_str;

        string md5_post_data = CryptoUtilities.gc_md5(data_str);
        clonedPostData[md5_post_data] = md5_post_data;

        // hash any key data
        foreach (DictionaryEntry param in m_server_params)
        {
            // Parameter values become keys; equal values collapse into one entry.
            clonedPostData[param.Value] = param.Value;
        }

        // generate the server url with the delim and params
        m_request.UrlStr = build_query_str(clonedPostData, m_server_params);

        // needs and returns json
        m_request.set_header(ACCEPTS_HEADER, ACCEPTS_TYPE);
        m_request.set_header(CONTENT_HEADER, CONTENT_TYPE);

        // set up the error callbacks
        m_request.m_call_failed += server_call_failed;
        m_request.m_call_succeeded += server_call_succeeded;

        // Keep a reference to the request so we don't release it if caller does, they are managed by us
        s_call_instances.Add(this);
        return m_request.Connect();
    }

    /// <summary>
    /// Adds the key to query_data only while the URL is built and removes it afterwards. Params
    /// therefore never keeps a stale key, and each call gets a fresh salt.
    /// </summary>
    protected string build_query_str(Hashtable key_data, Hashtable query_data)
    {
        // compute the salt, get the keys and crypt them with the server salt
        string salt = CryptoUtilities.generate_crypt_salt();
        string[] key_values = get_keys_as_str_array(key_data);
        string key_crypt = CryptoUtilities.gc_hash_crypt(salt, key_values);

        // add the key to the params
        query_data[KEY_KEY] = key_crypt;

        // generate the server url with the delim and params
        string server_url = GCServerSettings.redirect(ServerUrl) + QUERY_DELIMITER + build_query_params(query_data);
        query_data.Remove(KEY_KEY);
        return server_url;
    }

    // combines the start and params to build the url for the servercall
    protected string build_query_params(Hashtable server_params)
    {
        StringBuilder query_params = new StringBuilder();

        // for each param
        foreach (DictionaryEntry param in server_params)
        {
            query_params.Append(QUERY_PARAM_DELIMITER + param.Key.ToString() + QUERY_PARAM_ASSIGN + param.Value.ToString());
        }

        return query_params.ToString();
    }

    // verifies the server's return data with keys those are returned with it.
    protected string[] get_keys_as_str_array(Hashtable table)
    {
        // private key calculation
        // the table's values should equal the server returned key crypt
        string[] key_values = new string[table.Keys.Count];

        int i = 0;
        foreach (DictionaryEntry entry in table)
        {
            key_values[i++] = entry.Key.ToString();
        }

        return key_values;
    }

    #region private_helpers

    protected void server_call_failed(HttpCallResponse response)
    {
        Hashtable result = new Hashtable();
        // Releases the request before the result is delivered.
        m_request = null;
        result[SUCCESS_KEY] = false;

        if (null == response)
        {
            result[ERROR_STR_KEY] = "Was passed a null response object";
        }
        else
        {
            result[ERROR_STR_KEY] = response.ErrorStr;
        }

        process_server_response(result);

        // Remove reference to this call
        s_call_instances.Remove(this);
    }

    /// <summary>
    /// Overrides must end by calling server_call_failed or by removing this from s_call_instances,
    /// or the call stays in the static list.
    /// </summary>
    protected virtual void server_call_succeeded(HttpCallResponse response)
    {
        if (null == response)
        {
            server_call_failed(response);
            return;
        }

        // HTTP Status Codes from 404 up indicate errors
        if (response.StatusCode >= System.Net.HttpStatusCode.NotFound)
        {
            response.ErrorStr = "Server returned a failed status code of:" + response.StatusCode;
            server_call_failed(response);
            return;
        }

        if (string.IsNullOrEmpty(response.DataStr))
        {
            response.ErrorStr = "No data returned from the server.";
            server_call_failed(response);
            return;
        }

        Hashtable server_table = JSONUtility.decode_json(response.DataStr) as Hashtable;

        if (null == server_table)
        {
            response.ErrorStr = "Failed to decode the json data. data:" + response.DataStr;
            server_call_failed(response);
            return;
        }

        // error check from the service
        if (server_table.ContainsKey(ERROR_KEY))
        {
            Hashtable error = server_table[ERROR_KEY] as Hashtable;
            if (null == error)
            {
                response.ErrorStr = "Server returned error but error key was not hashtable.";
            }
            else
            {
                response.ErrorStr = string.Empty;
                if (error.ContainsKey(ERROR_CODE))
                {
                    // The code is only folded into the text as "Server returned :<code> <msg>"; no
                    // separate code field is returned.
                    response.ErrorStr = "Server returned :" + error[ERROR_CODE];
                }

                if (error.ContainsKey(ERROR_MSG))
                {
                    response.ErrorStr = response.ErrorStr + " " + error[ERROR_MSG];
                }

                if (string.IsNullOrEmpty(response.ErrorStr))
                {
                    response.ErrorStr = "Server returned error but no code or msg";
                }
            }
            server_call_failed(response);
            return;
        }

        // verify the server response
        if (!server_table.ContainsKey(DATA_KEY))
        {
            response.ErrorStr = "Data key is missing from the returned data";
            server_call_failed(response);
            return;
        }

        if (!server_table.ContainsKey(KEY_KEY))
        {
            response.ErrorStr = "Key is missing from the returned data";
            server_call_failed(response);
            return;
        }

        // Pass the data
        Hashtable decrypted_result = new Hashtable();
        decrypted_result[SUCCESS_KEY] = true;
        decrypted_result[DATA_KEY] = server_table[DATA_KEY];
        if (!(decrypted_result[DATA_KEY] is Hashtable))
        {
            response.ErrorStr = "Data returned from server was not converted to hashtable.";
            server_call_failed(response);
            return;
        }
        // verify the returned keys using available params and data
        // client knows what is needed for the return key

        // fix from the server side
        string key_str = extract_key(response.DataStr);
        string md5_post_data = CryptoUtilities.gc_md5(key_str);

        // data needs to be a hashtable because it can hold any object
        Hashtable response_data = decrypted_result[DATA_KEY] as Hashtable;
        if (null == response_data)
        {
            response.ErrorStr = "Data didn't convert to a hashtable.";
            server_call_failed(response);
            return;
        }

        // move the key value so that it's not part of the key computation
        string key_value = server_table[KEY_KEY].ToString();
        server_table.Remove(KEY_KEY);

        // compute the salt, get the keys and crypt them with the server salt
        response_data[md5_post_data] = md5_post_data;

        string[] key_values = get_keys_as_str_array(response_data);
        string key_crypt = CryptoUtilities.gc_hash_crypt(key_value, key_values);

        // remove the post data key
        response_data.Remove(md5_post_data);

        if (key_value != key_crypt)
        {
            response.ErrorStr = "Keys failed to compute correctly.";
            server_call_failed(response);
            return;
        }

        // Read only after the key check. Convert.ToDateTime throws on text it cannot parse, which
        // would skip both process_server_response and the removal below.
        if (server_table.Contains(SERVER_TIME_KEY))
        {
            ServerTime = Convert.ToDateTime(server_table[SERVER_TIME_KEY]);
        }

        process_server_response(decrypted_result);

        // Remove reference to this call
        s_call_instances.Remove(this);
    }

    protected string extract_key(string the_str)
    {
        string key_crypt;
        // Same marker rules as GCServerCall: 22 characters are cut with the comma, 21 without it,
        // and the text is returned unchanged when no marker is found.
        int key_crypt_end = the_str.IndexOf(KEY_STR_COMMA);
        int key_str_len = KEY_STR_COMMA.Length;
        if(-1 == key_crypt_end)
        {
            key_crypt_end = the_str.IndexOf(KEY_STR_NO_COMMA);
            key_str_len = KEY_STR_NO_COMMA.Length;

            // if still -1 return data, bad key form
            if(-1 == key_crypt_end)
            {
                return the_str;
            }
        }

        key_str_len += KEY_STR_REMAIN_LEN;
        key_crypt = the_str.Substring( key_crypt_end, key_str_len );
        return the_str.Replace( key_crypt, string.Empty );
    }

    #endregion
}
