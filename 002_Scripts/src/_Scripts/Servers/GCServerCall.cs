/// <summary>
/// Base class for all proprietary server calls.
/// This will handle all basic requirements of packaging a server call
/// from the gathering of parameters to building the url to sending it to 
/// handling the response including checking returned data against what it
/// was sent.
/// </summary>
using System;
using System.Collections;
using System.Text;
using UnityEngine;

/// <summary>
/// Subclasses receive every outcome through process_server_response as a table with "success". On
/// success it also holds "data"; on failure it holds "errorstr" and "code".
/// </summary>
public abstract class GCServerCall
{
    // constant values
    protected const string DATA_KEY = "data";
    protected const string KEY_KEY = "key";
    protected const string APPID_KEY = "appid";
    protected const string NONCE_KEY = "nonce";

    /// <summary>
    /// extract_key uses these markers to cut the key member out of the raw response. ",\"key\"" is
    /// 6 characters plus 16 = 22 removed; "\"key\"" is 5 plus 16 = 21.
    /// </summary>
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

    // event callback system
    public System.Action<object> m_call_finished;

    protected Hashtable m_server_params = new Hashtable();
    protected Hashtable m_server_data = new Hashtable();

    // get and set parames/data/url 
    public Hashtable Params { get { return m_server_params; } set { if (null == value) { return; }; m_server_params = value; } }
    public Hashtable Data { get { return m_server_data; } set { if (null == value) { return; }; m_server_data = value; } }

    // for url other than release
    protected string m_base_server_url = "https://dataportal.example/";
    public string BaseUrl { get { return m_base_server_url; } set { m_base_server_url = value; } }

    /// <summary>
    /// An empty or null server_url keeps the default base URL.
    /// </summary>
    public GCServerCall(string server_url = "", Hashtable query_params = null, Hashtable server_data = null)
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
            BaseUrl = server_url;
        }
    }

    /// <summary>
    /// Called exactly once per response on every success and failure path below.
    /// </summary>
    protected abstract void process_server_response(Hashtable ret_data);

    /// <summary>
    /// Returns false before building anything when there is no base URL. Otherwise it writes appid,
    /// nonce and key into Params itself, so the caller's table is changed.
    /// </summary>
    protected bool Connect()
    {
        if (string.IsNullOrEmpty(m_base_server_url))
        {
            return false;
        }

        // sets the appid which every server call receives
        m_server_params[APPID_KEY] = AppIDs.InternalCrossPromotionID;
        // The nonce hashes the vendor id together with the current UTC timestamp, so it changes
        // from call to call.
        m_server_params[NONCE_KEY] = CryptoUtilities.gc_md5(DeviceUtilities.get_vendor_id() + DateTimeUtilities.get_epoch_utc_timestamp());

        // create the http request
        HttpCallRequest http_request = new HttpCallRequest();

        // keyed entries
        string data_str = string.Empty;
        // This is a copy of Data, so the hash entries added below never reach the request body.
        Hashtable key_data = new Hashtable(m_server_data);

        // post is the only http method used
        if (0 != m_server_data.Count)
        {
            data_str = m_server_data.to_json();
            string md5_post_data = data_str.gc_md5();
            // The body hash goes in as both key and value, because only the keys are fed to the
            // crypt.
            key_data[md5_post_data] = md5_post_data;

            http_request.HttpMethod = HttpCallRequest.HttpMethods.POST;
            http_request.DataStr = data_str;
        }

        // hash any key data
        foreach (DictionaryEntry param in m_server_params)
        {
            // Parameter values, not names, become keys. Two parameters with the same value
            // collapse into one entry.
            key_data[param.Value] = param.Value;
        }

        // compute the salt, get the keys and crypt them with the server salt
        string salt = CryptoUtilities.generate_crypt_salt();
        string[] key_values = get_keys_as_str_array(key_data);
        // The key is computed before it is added to Params; otherwise its own value would join the
        // hashed set.
        string key_crypt = CryptoUtilities.gc_hash_crypt(salt, key_values);

        // add the key to the params
        m_server_params[KEY_KEY] = key_crypt;

        // generate the server url with the delim and params
        string server_url = GCServerSettings.redirect(m_base_server_url) + QUERY_DELIMITER + build_query_params();
        http_request.UrlStr = server_url;

        // needs and returns json
        http_request.set_header(ACCEPTS_HEADER, ACCEPTS_TYPE);
        http_request.set_header(CONTENT_HEADER, CONTENT_TYPE);

        // set up the error callbacks
        http_request.m_call_failed += (HttpCallResponse response)=>
        {
            // Transport failures report int.MinValue as the code, meaning no server code.
            server_call_failed(response, int.MinValue);
        };

        http_request.m_call_succeeded += server_call_succeeded;

        return http_request.Connect();
    }

    // combines the start and params to build the url for the servercall
    protected string build_query_params()
    {
        StringBuilder query_params = new StringBuilder();

        // for each param
        foreach (DictionaryEntry param in m_server_params)
        {
            // Every pair is led by "&", so the URL reads base + "?&appid=...&nonce=...&key=...".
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
            // Only keys are taken; callers store the same string as both key and value.
            key_values[i++] = entry.Key.ToString();
        }

        return key_values;
    }

    #region private_helpers

    /// <summary>
    /// int.MinValue in "code" means the server supplied no usable code.
    /// </summary>
    private void server_call_failed(HttpCallResponse response, int server_error_code = int.MinValue)
    {
        Hashtable result = new Hashtable();
        result[SUCCESS_KEY] = false;

        if (null == response)
        {
            result[ERROR_STR_KEY] = "Was passed a null response object";
        }
        else
        {
            result[ERROR_STR_KEY] = response.ErrorStr;
        }

        result[ERROR_CODE] = server_error_code;

        process_server_response(result);
    }

    private void server_call_succeeded(HttpCallResponse response)
    {
        if (null == response)
        {
            // A null response is reported by server_call_failed with its own message.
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
            // Stays int.MinValue unless the server's code converts to an int.
            int user_error_code = Int32.MinValue;

            Hashtable error = server_table[ERROR_KEY] as Hashtable;
            if (null == error)
            {
                response.ErrorStr = "Server returned error but error key was not hashtable.";
            }
            else
            {
                // Precedence: a non-empty "msg" overrides a conversion error. With no message, a
                // code-only text is used, and with neither, a generic text.
                response.ErrorStr = string.Empty;
                // Error code from service validation of missing parameters
                if (error.ContainsKey(ERROR_CODE))
                {
                    try
                    {
                        user_error_code = Convert.ToInt32(error[ERROR_CODE]);
                    }
                    catch
                    {
                        response.ErrorStr = string.Format("Server returned error code that wasn't convertible to int: '{0}'", error[ERROR_CODE]);
                    }
                }

                if (error.ContainsKey(ERROR_MSG))
                {
                    var user_error_msg = string.Format("{0}", error[ERROR_MSG]);
                    if (!string.IsNullOrEmpty(user_error_msg))
                    {
                        response.ErrorStr = string.Format("Server returned error message: '{0}', error code {1}",
                                                          user_error_msg, user_error_code);
                    }
                }

                if (string.IsNullOrEmpty(response.ErrorStr))
                {
                    if (user_error_code != Int32.MinValue)
                    {
                        response.ErrorStr = string.Format("Server returned error code: {0}", user_error_code);
                    }
                    else
                    {
                        response.ErrorStr = "Server returned error but no code or msg";
                    }
                }
            }
            server_call_failed(response, user_error_code);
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

        // response_data holds the body hash only while computing, so process_server_response never
        // sees it.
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
        // success, pass along to the rest of the response process
        process_server_response(decrypted_result);
    }

    protected string extract_key(string the_str)
    {
        string key_crypt;

        // The comma form is tried first so that the separating comma is removed along with the
        // member. Without either marker the text is hashed unchanged.
        int key_crypt_end = the_str.IndexOf(KEY_STR_COMMA);
        int key_str_len = KEY_STR_COMMA.Length;
        if (-1 == key_crypt_end)
        {
            key_crypt_end = the_str.IndexOf(KEY_STR_NO_COMMA);
            key_str_len = KEY_STR_NO_COMMA.Length;

            // if still -1 return data, bad key form
            if (-1 == key_crypt_end)
            {
                return the_str;
            }
        }

        key_str_len += KEY_STR_REMAIN_LEN;
        key_crypt = the_str.Substring(key_crypt_end, key_str_len);
        return the_str.Replace(key_crypt, string.Empty);
    }

    #endregion
}
