/*
 * String value with XML conversions; T must be a reference type, and DisplayValue is read-only.
 */
namespace Obnevio.Workflow.UI.FieldControls
{
    public interface IValueInXml<T> where T : class
    {
        string Value { get; set;}
        T ValueFromXml(string xml);
        string ValueAsXml();
        string DisplayValue { get;}
    }
}
