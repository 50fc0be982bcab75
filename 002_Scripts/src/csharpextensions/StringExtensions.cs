using System.Globalization;
using System.Text;

/// <summary> Extension methods on string. </summary>
public static class StringExtensions
{
	/// <summary> string.Format with the invariant culture. </summary>
	public static string FormatInvariant(this string format, params object[] args)
	{
		return string.Format(CultureInfo.InvariantCulture, format, args);
	}

	/// <summary> The lower-case hex MD5 of the text's UTF-8 bytes (as CryptoUtilities.gc_md5, computed in managed code). </summary>
	public static string gc_md5(this string to_encrypt)
	{
		return CryptoUtilities.md5_hash(Encoding.UTF8.GetBytes(to_encrypt ?? string.Empty));
	}
}
