/// <summary> A registry of named data-bound values (CDNamedValueRegistry and the components that hold one). </summary>
public interface ICDNamedValueRegistry
{
	void register_value(string name, CDNamedValue value_in);
	CDNamedValue get_named_value(string name);
	T get_named_value<T>(string name) where T : System.IComparable;
	void output_debug_info();
}
