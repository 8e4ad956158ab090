/*
 * Kerberos use is decided by a configuration section registered as "KerberosListing", and
 * GetInstance always returns the implementation that reads it.
 */
using System.Configuration;

namespace WebAdminUtil
{
  public abstract class Kerberos
  {
    public abstract bool KerberosInUsed();

    public static Kerberos GetInstance()
    {
      return new KerberosAutoCheck();
    }
  }

  public class KerberosAutoCheck : Kerberos
  {
    public override bool KerberosInUsed()
    {
      KerberosSection section = ConfigurationManager.GetSection("KerberosListing") as KerberosSection;
      // When no section of type KerberosSection is registered under that name, the cast gives null
      // and this line throws.
      return section.UseKerberos;
    }
  }
}
