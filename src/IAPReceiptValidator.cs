/*
 * Sends one purchase receipt to the server's store.php endpoint and turns the reply into Valid,
 * ServerValidated and ServerCode. invoke_api_action packs the receipt, device id, timestamp,
 * build, platform number and SKU under the "verify" key, along with an encrypted challenge from
 * generate_code. process_server_response accepts the reply only when its code decrypts back to
 * that challenge, then maps the status number onto VerificationCodes. Each early return and the
 * normal end of process_server_response call call_finished, which passes the validator itself to
 * m_call_finished subscribers.
 */
using System.Collections;
using System.Text;
using System;

public class IAPReceiptValidator : GCServerCall
{
	#region Protected Constants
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
	#endregion

	#region Public Enums
	public enum Platforms
	{
		None = 0,
		Apple = 1,
		Google = 2,
		Amazon = 3,
	}

	public enum VerificationCodes // The following are all expected from the server - change cautiously!
	{
		Validated = 0,
		Invalidated = 42001,
		ProductMismatch = 42012,
		ProviderServerUnreachable = 42004,
		ServerError = 42013,
		ValidationDisabled = 42009,
		UseCountExceeded = 42000
	}
	#endregion
	#region Public Constructors
	/// <summary>
	/// Starts out Valid with ValidationDisabled, so a validator whose reply is never processed
	/// reads as a valid purchase that the server did not check.
	/// </summary>
	public IAPReceiptValidator(string receipt = null, string sku = null, Platforms platform = Platforms.None) : base(string.Empty, null, null)
	{
		this.Receipt = receipt;
		this.SKU = sku;
		this.Platform = platform;
		this.ServerValidated = false;
		this.Valid = true;
		this.ServerCode = VerificationCodes.ValidationDisabled;
	}
	#endregion
	#region Public Methods
	public bool invoke_api_action()
	{
		// Returns false without connecting; anyone subscribed to m_call_finished then gets no
		// callback.
		if(string.IsNullOrEmpty(Receipt) || string.IsNullOrEmpty(SKU) || Platform == Platforms.None)
		{
			return false;
		}

		Hashtable receipt_hash = new Hashtable();
		receipt_hash[RECEIPT_KEY] = Receipt;
		receipt_hash[UUID_KEY] = DeviceUtilities.get_vendor_id();
		receipt_hash[TIMESTAMP_KEY] = DateTimeUtilities.get_epoch_utc_timestamp();
		receipt_hash[BUILD_KEY] = AppInfo.Instance.Version;
		// Sent as the enum's number, for example 2 for Google.
		receipt_hash[PLATFORM_KEY] = (int) Platform;
		receipt_hash[PRODUCT_KEY] = SKU;
		receipt_hash[CODE_KEY] = generate_code();

		m_server_data.Add(VERIFY_KEY, receipt_hash);
		BaseUrl = BaseUrl + STORE_PATH;

		return this.Connect();
	}

	/// <summary>
	/// Keeps the plain "vendor id:timestamp" text in Code so it can be compared with the reply, and
	/// returns only the encrypted form for sending.
	/// </summary>
	protected string generate_code()
	{
		StringBuilder generator = new StringBuilder();
		generator.Append(DeviceUtilities.get_vendor_id());
		generator.Append(":" + DateTimeUtilities.get_epoch_utc_timestamp());

		Code = generator.ToString();
		return CryptoUtilities.gc_rc4_encrypt(CryptoUtilities.encrypt_key(), generator.ToString());
	}

	protected void call_finished()
	{
		if(this.m_call_finished != null)
		{
			this.m_call_finished(this);
		}
	}
	#endregion
	#region Protected Properties
	public string Receipt
	{
		get;
		set;
	}

	public string SKU
	{
		get;
		set;
	}

	public TransactionInfo TransactionInfo
	{
		get;
		set;
	}

	public Platforms Platform
	{
		get;
		set;
	}

	public bool Valid
	{
		get;
		private set;
	}

	public bool ServerValidated
	{
		get;
		private set;
	}

	public VerificationCodes ServerCode
	{
		get;
		private set;
	}

	protected string Code
	{
		get;
		set;
	}
	#endregion
	#region Protected Methods
	protected override void process_server_response(Hashtable ret_data)
	{
		// The defaults are reset to ServerError with Valid still true, so any reply that fails a
		// check below is treated as unverified rather than fraudulent.
		this.ServerValidated = false;
		this.Valid = true;
		this.ServerCode = VerificationCodes.ServerError;

		if(ret_data.ContainsKey(ERROR_STR_KEY))
		{
			this.call_finished();
			return;
		}

		if(!(bool)ret_data[SUCCESS_KEY])
		{
			this.call_finished();
			return;
		}
			
		Hashtable data = ret_data[DATA_KEY] as Hashtable;
		if(!data.ContainsKey(VERIFY_KEY))
		{
			this.call_finished();
			return;
		}

		data = data[VERIFY_KEY] as Hashtable;
		if(data == null)
		{
			this.call_finished();
			return;
		}
			
		if(!data.ContainsKey(CODE_KEY))
		{
			this.call_finished();
			return;
		}

		string encrypted_code = data[CODE_KEY] as string;
		encrypted_code = CryptoUtilities.gc_rc4_decrypt(CryptoUtilities.encrypt_key(), encrypted_code);
		// The server must echo the challenge; a code that does not match leaves the ServerError
		// defaults in place.
		if(Code != encrypted_code)
		{
			this.call_finished();
			return;
		}
			
		if(!data.ContainsKey(STATUS_KEY))
		{
			this.call_finished();
			return;
		}

		// The status arrives as a double, for example 42001.0, which ToString turns into "42001"
		// for Enum.Parse. A non-numeric status throws and falls back to ServerError, while a whole
		// number with no named member still parses and reaches the default case.
		try{ this.ServerCode = (VerificationCodes)Enum.Parse(typeof(VerificationCodes), ((double)data[STATUS_KEY]).ToString());}catch(Exception){this.ServerCode = VerificationCodes.ServerError;}

		switch(this.ServerCode)
		{
			case VerificationCodes.Validated:
			{
				this.ServerValidated = true;
				this.Valid = true;
			}break;

			case VerificationCodes.ProviderServerUnreachable:
			case VerificationCodes.ValidationDisabled: // real validation didn't happen
			case VerificationCodes.ServerError:
			{
				this.ServerValidated = false;
				this.Valid = true;
			}break;

			// Only these three codes mark the purchase invalid; validation_action_completed then
			// sets the user's "Cheater" attribute.
			case VerificationCodes.UseCountExceeded:
			case VerificationCodes.Invalidated:
			case VerificationCodes.ProductMismatch:
			{
				this.ServerValidated = false;
				this.Valid = false;
			}break;

			default:
			{
				this.ServerValidated = false;
				this.Valid = true;
			}break;
		}

		this.call_finished();
	}
	#endregion
}
