namespace Obnevio.Workflow
{
  using System;
  using System.Collections.Generic;

  /// <summary>
  /// Remembers the keys of the exceptions already reported, so that the same error (for example
  /// one database error code) is reported once per process.
  /// </summary>
  public class ExceptionCache
  {
    private readonly Dictionary<string, Exception> exceptions = new Dictionary<string, Exception>();

    /// <summary>
    /// Adds the exception under its key; false when the key was already added.
    /// </summary>
    public bool AddException(string key, Exception exception)
    {
      lock (exceptions)
      {
        if (exceptions.ContainsKey(key))
        {
          return false;
        }
        exceptions.Add(key, exception);
        return true;
      }
    }
  }
}
