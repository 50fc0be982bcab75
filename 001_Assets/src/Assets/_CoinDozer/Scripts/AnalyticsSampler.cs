using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Collects rows of named values (samples) and writes them to a CSV file in the data folder.
/// A subclass names the file, starts a sample, sets its fields and outputs; each output appends the samples
/// not yet written, after a header line at the session's first output and whenever the columns change.
/// </summary>
public class AnalyticsSampler
{
	private List<string> m_columns = new List<string>();
	private List<Dictionary<string, string>> m_samples = new List<Dictionary<string, string>>();
	private int m_num_samples_written = 0;
	private string m_written_header = null;

	protected string Filename { get; set; }

	private string FilePath
	{
		get { return Path.Combine(Application.persistentDataPath, Filename); }
	}

	protected void create_new_sample()
	{
		m_samples.Add(new Dictionary<string, string>());
	}

	protected void set_field(string key, int value)
	{
		set_field(key, value.ToString(CultureInfo.InvariantCulture));
	}

	protected void set_field(string key, float value)
	{
		set_field(key, value.ToString(CultureInfo.InvariantCulture));
	}

	protected void set_field(string key, string value)
	{
		if (m_samples.Count == 0)
		{
			create_new_sample();
		}

		if (!m_columns.Contains(key))
		{
			m_columns.Add(key);
		}

		m_samples[m_samples.Count - 1][key] = value;
	}

	protected void output_csv()
	{
		if (string.IsNullOrEmpty(Filename) || m_num_samples_written >= m_samples.Count)
		{
			return;
		}

		string header = string.Join(",", m_columns.ConvertAll(escape).ToArray());
		StringBuilder text = new StringBuilder();
		if (header != m_written_header)
		{
			text.AppendLine(header);
			m_written_header = header;
		}

		for (int i = m_num_samples_written; i < m_samples.Count; i++)
		{
			string[] row = new string[m_columns.Count];
			for (int column = 0; column < m_columns.Count; column++)
			{
				string value;
				row[column] = m_samples[i].TryGetValue(m_columns[column], out value) ? escape(value) : string.Empty;
			}
			text.AppendLine(string.Join(",", row));
		}

		try
		{
			File.AppendAllText(FilePath, text.ToString());
			m_num_samples_written = m_samples.Count;
		}
		catch (Exception e)
		{
			Debug.LogError("AnalyticsSampler: cannot write " + FilePath + ": " + e.Message);
		}
	}

	private static string escape(string value)
	{
		if (value == null)
		{
			return string.Empty;
		}

		if (value.IndexOfAny(new char[] { ',', '"', '\n', '\r' }) < 0)
		{
			return value;
		}

		return "\"" + value.Replace("\"", "\"\"") + "\"";
	}
}
