/*
 * Enumerates the enum type's defined values and keeps those whose bits are all set in the given
 * value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace WebAdminUtil
{
  public static class EnumExtensions
  {
    public static IEnumerable<Enum> GetFlags(this Enum value)
    {
      return Enum.GetValues(value.GetType()).Cast<Enum>().Where(item => value.HasFlag(item));
    }
  }
}
