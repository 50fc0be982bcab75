using System.Collections.Generic;

/// <summary>
/// Extensions to IEnumerable
/// </summary>
public static class EnumerableExtensions
{
    /// <summary>
    /// Enumerates all but the last element of the provided IEnumerable. This method will block until the last element
    /// of source is retrieved.
    /// </summary>
    /// <typeparam name="T">Type of enumerable</typeparam>
    /// <param name="source">Source sequence to yield from</param>
    /// <returns>Enumerable sequence of all but the last element of the provided IEnumerable</returns>
    public static IEnumerable<T> without_last<T>(this IEnumerable<T> source)
    {
        // A null source gives an empty sequence instead of throwing. Since this is an iterator,
        // this check runs only when enumeration starts.
        if (source == null)
            yield break;
        using (var e = source.GetEnumerator())
        {
            if (e.MoveNext())
            {
                T value = e.Current;
                // Each element is held back one step and yielded only once another follows it.
                // Empty and one-element sources yield nothing.
                while (e.MoveNext())
                {
                    yield return value;
                    value = e.Current;
                }
            }
        }
    }
}
