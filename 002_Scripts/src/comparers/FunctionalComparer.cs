using System;
using System.Collections.Generic;

/// <summary>
/// Concrete IComparer that runtime-defines the IComparer's Compare function via a delegate function.  Will be useful for doing things
/// like list.Sort(FunctionalComparer<MyClass>.Create(x, y) => x.Name.CompareTo(y.Name));
/// </summary>
/// <typeparam name="T"></typeparam>
public class FunctionalComparer<T> : IComparer<T>
{
    private Func<T, T, int> m_comparer;

    public FunctionalComparer(Func<T, T, int> comparer)
    {
        // A null delegate is rejected here, so Compare never has to check it.
        if (comparer == null)
        {
            throw new ArgumentNullException();
        }

        m_comparer = comparer;
    }

    public int Compare(T x, T y)
    {
        return m_comparer(x, y);
    }

    /// <summary>
    /// Returns the interface type, so the result can be passed straight to List.Sort or Array.Sort.
    /// </summary>
    public static IComparer<T> Create(Func<T, T, int> comparer)
    {
        return new FunctionalComparer<T>(comparer);
    }
}
