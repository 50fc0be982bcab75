using UnityEngine;

// base class for a named value. NOT serializable
public abstract class CDNamedValue
{
    private string m_name = string.Empty;

    public string Name
    {
        get { return m_name; }
        // Only subclasses may set the name; it starts as empty, not null.
        protected set { m_name = value; }
    }
}
