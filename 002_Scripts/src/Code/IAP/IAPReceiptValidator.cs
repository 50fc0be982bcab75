/*
 * Posts a purchase receipt to the store endpoint and turns the reply into Valid, ServerValidated
 * and ServerCode. The request carries an encrypted code built from the vendor id and a timestamp,
 * and the reply counts only if it echoes that code back. Valid starts true and every reply path
 * leaves it true except three rejection codes. call_finished notifies the m_call_finished
 * subscriber on every response path.
 */
using System;
using System.Text;
using System.Collections;

public class IAPReceiptValidator : GCServerCall
{
    /// <summary>
    /// The numeric values must match the status numbers the server returns, because
    /// process_server_response maps them by parsing the number's text.
    /// </summary>
    public enum VerificationCodes
    {
        Validated                       = 0,

        Invalidated                     = 42001,
        ProductMismatch                 = 42012,

        ProviderServerUnreachable       = 42004,
        ServerError                     = 42013,

        ValidationDisabled              = 42009,  
        UseCountExceeded                = 42000,    // fake, data on client side, no communication to server necessary
    }

    protected const string STORE_PATH = "store.php";

    protected const string RECEIPT_KEY = "receipt";
    protected const string UUID_KEY = "uuid";
    protected const string TIMESTAMP_KEY = "timestamp";
    protected const string BUILD_KEY = "build";
    protected const string PLATFORM_KEY = "platform_id";
    protected const string PRODUCT_KEY = "product_id";
    protected const string CODE_KEY = "code";
    protected const string VERIFY_KEY = "verify";
    protected const string STATUS_KEY = "status";

    public enum Platforms
    {
        None                                    = 0,
        Apple                                   = 1,
        Google                                  = 2,
        Amazon                                  = 3,
    };

    public string Receipt { get; set; }
    public string SKU { get; set; }
    public TransactionInfo TransactionInfo { get; set; }

    public Platforms Platform { get; set; }
    public bool Valid { get; private set; }
    
    public bool ServerValidated { get; private set; }
    public VerificationCodes ServerCode { get; private set; }
    protected string Code { get; set; }
    
    /// <summary>
    /// Until a reply arrives, the validator reports Valid with ValidationDisabled.
    /// </summary>
    public IAPReceiptValidator(string receipt = null, string sku = null, Platforms platform = Platforms.None)
        : base(string.Empty, null, null)
    {        
        Receipt = receipt;
        SKU = sku;
        Platform = platform;

        ServerValidated = false;
        Valid = true;
        ServerCode = VerificationCodes.ValidationDisabled;
    }

    /// <summary>
    /// Returns false without any network call if the receipt, SKU or platform is missing; otherwise
    /// it returns the result of Connect.
    /// </summary>
    public bool invoke_api_action()
    {
        // no receipt, sku, or sensible platform
        if (string.IsNullOrEmpty(Receipt) 
            || string.IsNullOrEmpty(SKU)
            || Platform == Platforms.None
           )
        {
            return false;
        }

        Hashtable receipt_data = new Hashtable();
        receipt_data[RECEIPT_KEY]                       = Receipt;
        receipt_data[UUID_KEY]                          = DeviceUtilities.get_vendor_id();    
        receipt_data[TIMESTAMP_KEY]                     = DateTimeUtilities.get_epoch_utc_timestamp();    
        receipt_data[BUILD_KEY]                         = AppInfo.Instance.Version;
        // Sent as the enum's number, for example Google gives 2.
        receipt_data[PLATFORM_KEY]                      = (int)Platform;
        receipt_data[PRODUCT_KEY]                       = SKU;
        receipt_data[CODE_KEY]                          = generate_code();

        m_server_data.Add(VERIFY_KEY, receipt_data);
        // Appends to BaseUrl rather than replacing it, so each instance should be invoked once.
        BaseUrl = BaseUrl + STORE_PATH;
        return Connect();
    }

    /// <summary>
    /// Code keeps the plain "vendor id:timestamp" text for comparison with the reply, and only the
    /// encrypted form is sent.
    /// </summary>
    protected string generate_code()
    {
        StringBuilder code_text = new StringBuilder();
        code_text.Append(DeviceUtilities.get_vendor_id());
        code_text.Append(":" + DateTimeUtilities.get_epoch_utc_timestamp());
        Code = code_text.ToString();
        return CryptoUtilities.gc_rc4_encrypt(CryptoUtilities.encrypt_key(), code_text.ToString());
    }

    protected void call_finished()
    {
        if (m_call_finished != null)
        {
            m_call_finished(this);
        }
    }

    /// <summary>
    /// Starts from ServerError with Valid true, so each early exit below reports an unverified but
    /// accepted purchase.
    /// </summary>
    protected override void process_server_response(Hashtable ret_data)
    {
        ServerValidated = false;
        Valid = true;
        ServerCode = VerificationCodes.ServerError;

        // no server response
        if (ret_data.ContainsKey(ERROR_STR_KEY))
        {
            call_finished();
            return;
        }

        // failed endpoint call
        if (!(bool)ret_data[SUCCESS_KEY])
        {
            call_finished();
            return;
        }

        // invalid response from server (all responses should include the verification info
        Hashtable data_ht = ret_data[DATA_KEY] as Hashtable;
        if (!data_ht.ContainsKey(VERIFY_KEY))
        {
            call_finished();
            return;
        }

        data_ht = data_ht[VERIFY_KEY] as Hashtable;
        if (data_ht == null)
        {
            call_finished();
            return;
        }

        // no response code
        if (!data_ht.ContainsKey(CODE_KEY))
        {
            call_finished();
            return;
        }

        // mismatch in return code
        string returned_code = data_ht[CODE_KEY] as string;
        // The server must send back the same code it received. It is decrypted with the same key
        // and compared with the plain text saved by generate_code.
        returned_code = CryptoUtilities.gc_rc4_decrypt(CryptoUtilities.encrypt_key(), returned_code);
        if (returned_code != Code)
        {
            call_finished();
            return;
        }

        // no status returned
        if (!data_ht.ContainsKey(STATUS_KEY))
        {
            call_finished();
            return;
        }
            
        // parse the result.  Note that the value of item in hash is a double for some reason
        try
        {
            // The status arrives as a double. For example, 42001.0 becomes the text "42001", which
            // parses to Invalidated. A missing or non-numeric value throws and falls back to
            // ServerError.
            ServerCode = (VerificationCodes)Enum.Parse(typeof(VerificationCodes), ((double)data_ht[STATUS_KEY]).ToString());
        }
        catch (Exception)
        {
            ServerCode = VerificationCodes.ServerError;
        }

        switch (ServerCode)
        {
            case VerificationCodes.Validated:
                ServerValidated = true;
                Valid = true;
                break;

            case VerificationCodes.ProviderServerUnreachable:
            case VerificationCodes.ValidationDisabled:
            case VerificationCodes.ServerError:
                ServerValidated = false;
                Valid = true;
                break;

            case VerificationCodes.UseCountExceeded:
            case VerificationCodes.Invalidated:
            case VerificationCodes.ProductMismatch:
                ServerValidated = false;
                Valid = false;
                break;

            // A number that parses but matches no named code lands here and is accepted as valid.
            default:
                ServerValidated = false;
                Valid = true;
                break;
        }

        call_finished();
        return;
    }
}
