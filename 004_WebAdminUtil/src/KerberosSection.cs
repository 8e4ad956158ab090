/*
 * Reads a boolean "UseKerberos" attribute from a configuration section.
 */
using System.Configuration;

namespace WebAdminUtil
{
  public class KerberosSection : ConfigurationSection
  {
    [ConfigurationProperty("UseKerberos")]
    public bool UseKerberos
    {
      get
      {
        return (bool)this["UseKerberos"];
      }
    }
  }
}
