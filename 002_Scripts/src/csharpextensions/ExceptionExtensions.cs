using System;

public static class ExceptionExtensions
{
    /// <summary>
    /// Gets the innermost exception in an exception chain
    /// </summary>
    /// <param name="ex">Exception to inspect</param>
    /// <returns>The innermost exception</returns>
    public static Exception get_innermost_exception(this Exception ex)
    {
        // A null input returns null. An exception with no inner exception returns itself.
        Exception current_error = ex;
        while (current_error != null && current_error.InnerException != null)
        {
            current_error = current_error.InnerException;
        }

        return current_error;
    }

    /// <summary>
    /// Seeks in the specified exception chain for a specific exception type
    /// </summary>
    /// <typeparam name="T">Exception type to search for</typeparam>
    /// <param name="ex">Exception chain to check</param>
    /// <param name="exact_match">Whether to check for an exact type or an exception that inherits from the specified type</param>
    /// <returns>The exception if found, null otherwise</returns>
    public static T get_exception_of_type<T>(this Exception ex, bool exact_match = false) where T : Exception
    {
        Type specific_type = typeof(T);

        for (Exception current = ex; current != null; current = current.InnerException)
        {
            // Walks from the outermost exception inward and returns the first match, so an outer
            // match hides deeper ones. exact_match rejects subclasses of T.
            if ((exact_match && specific_type == current.GetType()) || (!exact_match && current is T))
            {
                return (T)current;
            }
        }
        return null;
    }
}
