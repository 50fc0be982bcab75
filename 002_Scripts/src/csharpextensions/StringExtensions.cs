using System.Globalization;

/// <summary> Extension methods on string. </summary>
public static class StringExtensions
{
	/// <summary> string.Format with the invariant culture. </summary>
	public static string FormatInvariant(this string format, params object[] args)
	{
		return string.Format(CultureInfo.InvariantCulture, format, args);
	}

	/// <summary> The lower-case hex MD5 of the text (CryptoUtilities.gc_md5). </summary>
	public static string gc_md5(this string to_encrypt)
	{
		return CryptoUtilities.gc_md5(to_encrypt);
	}
}
