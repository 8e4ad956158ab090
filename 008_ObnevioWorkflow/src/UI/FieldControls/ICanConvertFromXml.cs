/*
 * Contract for round-tripping content as an XML string through GetAsXml and LoadXml.
 */
namespace Obnevio.Workflow.UI.FieldControls
{
    public interface ICanConvertFromXml
    {
        string GetAsXml();
        void LoadXml(string xml);
    }
}
