/*
 * AB variables register themselves by name in a static registry through add, and find returns the
 * one registered under a name, or null.
 */
using System.Collections.Generic;

public abstract class ABVariableBase
{
    private static Dictionary<string, ABVariableBase> s_registry = new Dictionary<string, ABVariableBase>();

    public string Name { get; protected set; }

    public static void add(ABVariableBase variable)
    {
        // A second variable with the same Name makes Dictionary.Add throw.
        s_registry.Add(variable.Name, variable);
    }

    public static ABVariableBase find(string name)
    {
        ABVariableBase value = null;
        s_registry.TryGetValue(name, out value);
        return value;
    }
}
