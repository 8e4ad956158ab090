/*
 * Holds a postal address as five strings and converts it to and from one XML element named Address
 * with one attribute per field. GetAsXml writes every attribute, using empty strings for null
 * fields, and LoadXml reads the first Address element found anywhere in the given XML back into
 * the properties. DisplayValue joins the fields with semicolons for display.
 */
using System;
using System.Windows.Forms;
using System.Xml;

namespace Obnevio.Workflow.UI.FieldControls
{
    public class AddressField : ICanConvertFromXml
    {
        /// <summary>
        /// Element and attribute names are shared by GetAsXml and LoadXml, so changing one changes
        /// both formats and older XML stops matching.
        /// </summary>
        private const string XmlElementName = "Address";
        private const string XmlAttributeStreet = "Street";
        private const string XmlAttributeCountry = "Country";
        private const string XmlAttributeCity = "City";
        private const string XmlAttributeState = "State";
        private const string XmlAttributeZip = "Zip";

        public string Street { get; set; }

        public string Country { get; set; }

        public string City { get; set; }

        public string State { get; set; }

        public string Zip { get; set; }

        public AddressField()
        {
        }

        public AddressField(string xml)
        {
            // Whitespace or null XML leaves all properties null.
            LoadXml(xml);
        }

        public string GetAsXml()
        {
            XmlDocument document = new XmlDocument();
            XmlElement element = document.CreateElement(XmlElementName);
            // Null fields become empty attributes, so a round trip through XML turns null into an
            // empty string.
            element.SetAttribute(XmlAttributeStreet, Street ?? string.Empty);
            element.SetAttribute(XmlAttributeCountry, Country ?? string.Empty);
            element.SetAttribute(XmlAttributeCity, City ?? string.Empty);
            element.SetAttribute(XmlAttributeState, State ?? string.Empty);
            element.SetAttribute(XmlAttributeZip, Zip ?? string.Empty);

            return element.OuterXml;
        }

        public void LoadXml(string xml)
        {
            // Null or whitespace input returns early and leaves the current values unchanged.
            if (string.IsNullOrWhiteSpace(xml))
            {
                return;
            }

            XmlDocument document = new XmlDocument();
            // A null resolver stops the document from fetching external DTDs or entities while
            // parsing.
            document.XmlResolver = null;
            // Malformed XML throws an XmlException here, before any property is changed.
            document.LoadXml(xml);
            // Finds the first Address element at any depth; with none, the list indexer returns
            // null and the properties stay unchanged.
            XmlElement element = document.GetElementsByTagName(XmlElementName)[0] as XmlElement;
            if (element != null)
            {
                // GetAttribute returns an empty string for a missing attribute, so absent fields
                // become empty rather than null.
                Street = element.GetAttribute(XmlAttributeStreet);
                Country = element.GetAttribute(XmlAttributeCountry);
                City = element.GetAttribute(XmlAttributeCity);
                State = element.GetAttribute(XmlAttributeState);
                Zip = element.GetAttribute(XmlAttributeZip);
            }
        }

        public string DisplayValue
        {
            // Order here is street, city, state, zip, country, unlike the XML order; null joins as
            // empty, so Street "1 Main" and City "Town" alone give "1 Main;Town;;;".
            get { return String.Join(";", new string[] { Street, City, State, Zip, Country }); }
        }
    }
}
