using System;
using System.IO;
using UnityEngine;


/// <summary>
/// Wrapper for surrounding Stream around usage in a try/using/finally block
/// </summary>
public class CsvWriter : IDisposable
{
    private const string DEFAULT_FILENAME = "CsvFile.csv";
    private const string DEFAULT_DELIMITER = ",";

    private StreamWriter m_streamwriter;
    private bool m_is_disposed = false;
    private string m_filename = DEFAULT_FILENAME;
    private string m_delimiter = DEFAULT_DELIMITER;
    private bool m_is_current_row_empty = true;

    public string OutputFilepath
    {
        get
        {
            return Application.persistentDataPath + "/" + m_filename;
        }
    }

    /// <summary>
    /// The file is opened under persistentDataPath at construction. With append false, an existing
    /// file of that name is replaced. Fields are written as they are, with no quoting.
    /// </summary>
    public CsvWriter(string csv_filename = DEFAULT_FILENAME, string delimiter = DEFAULT_DELIMITER, bool append = false)
    {
        if (csv_filename == null)
        {
            throw new ArgumentNullException("csv_filename");
        }

        if (delimiter == null)
        {
            throw new ArgumentNullException("delimiter");
        }

        this.m_filename = csv_filename;
        this.m_streamwriter = new StreamWriter(this.OutputFilepath, append);
        this.m_delimiter = delimiter;
    }

    public void create_new_row()
    {
        check_if_disposed();

        // Environment.NewLine is usually "\r\n" in Windows and "\n" for other platforms.
        this.m_streamwriter.Write(Environment.NewLine);
        this.m_is_current_row_empty = true;
    }

    public void write_field(object field_value)
    { 
        check_if_disposed();

        // The delimiter goes before every field except the first in a row, so rows never end with
        // one. Writing a, b, c gives a,b,c.
        if (!m_is_current_row_empty)
        {
            this.m_streamwriter.Write(this.m_delimiter);
        }

        // A null field writes no text but still counts as a field, leaving an empty cell.
        this.m_streamwriter.Write(field_value);
        this.m_is_current_row_empty = false;
    }

    public void flush()
    {
        check_if_disposed();

        this.m_streamwriter.Flush();
    }

    private void check_if_disposed()
    {
        if (m_is_disposed)
        {
            throw new ObjectDisposedException(this.GetType().FullName);
        }
    }

    /// <summary>
    /// Repeated calls do nothing. The closing newline is added only when the current row has
    /// fields, so there is never a doubled blank line.
    /// </summary>
    public void Dispose()
    {
        if (!m_is_disposed)
        {
            if (!m_is_current_row_empty)
            {
                // We ensure that there is a newline at the end of the file, as is usually the case 
                // with CSVs. (The last row will not end in a delimiter.)
                this.create_new_row();
            }

            // Dispose the underlying streamwriter.
            this.m_streamwriter.Dispose();

            m_is_disposed = true;
        }
    }
}
