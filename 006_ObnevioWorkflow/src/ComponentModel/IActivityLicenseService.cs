/*
 * Declares license checks for the workflow, its features, add-ons, connections and product parts,
 * each answering with a LicenseStatus rather than a bool.
 */
namespace Obnevio.Workflow.ComponentModel
{
    /// <summary>
    /// NotExist is 0, the value of a default-initialized LicenseStatus; Licensed is one of seven
    /// outcomes.
    /// </summary>
    public enum LicenseStatus
    {
        NotExist = 0,
        Licensed = 1,
        Grace = 2,
        Expired = 3,
        NotLicensed = 4,
        Error = 5,
        NonClassicLicense = 6,
    }

    public enum ProductLicensePart
    {
        Exists = 0,
        AddOn = 1,
        Feature = 2,
        Connection = 3,
    }

    public interface IActivityLicenseService
    {
        LicenseStatus IsWorkflowLicensed();

        LicenseStatus HasWorkflowFeature( string feature );

        LicenseStatus HasWorkflowAddOn( string addon );

        LicenseStatus HasWorkflowConnection( string connection );

        LicenseStatus CheckProductLicense( int productId, ProductLicensePart part, string value );
    }
}
