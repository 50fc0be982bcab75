/*
 * Turns composite-format arguments into Unity rich-text tags: "C=" wraps the value in a color tag,
 * "B" in bold and "I" in italics. Any other format goes to the argument's own IFormattable
 * formatting.
 */
using UnityEngine;
using System;

public class RichTextFormat : IFormatProvider, ICustomFormatter 
{
	private const string COLOR_CODE = "C=";
	private const string BOLD_CODE = "B";
	private const string ITALICS_CODE = "I";

	public object GetFormat(Type service)
	{
		if (service == typeof(ICustomFormatter))
		{
			return this;
		}
		return null;
	}

	public string Format(string format, object arg, IFormatProvider provider)
	{
		// Formats only when called with this same provider instance and returns null for any other
		// provider.
		if(!Equals(provider))
		{
			return null;
		}

		if(string.IsNullOrEmpty(format))
		{
			return string.Format("{0}", arg);
		}

		if (format.StartsWith(COLOR_CODE))
		{
			format = format.Substring(COLOR_CODE.Length);

			// A '#' plus at most 8 hex digits is up to 9 characters, so "C=#FF0000FF" gives
			// "<color=#FF0000FF>x</color>". Names such as "C=red" skip this length check.
			if (format.StartsWith("#") && format.Length > 9)
			{
				throw new FormatException(string.Format("'{0}{1}' can have no more than 8 hex digits.", COLOR_CODE, format));	
			}

			return string.Format("<color={0}>{1}</color>", format, arg);
		}

		if(format == BOLD_CODE)
		{
			return string.Format("<b>{0}</b>", arg);
		}

		if(format == ITALICS_CODE)
		{
			return string.Format("<i>{0}</i>", arg);
		}
		
		IFormattable formattable_arg;

		formattable_arg = arg as IFormattable;

		if (formattable_arg != null)
		{
			return formattable_arg.ToString(format, provider);
		}
		
		if (arg != null)
		{
			return arg.ToString();
		}

		return string.Format("{0}", arg);
	}
}
