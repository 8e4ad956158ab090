/*
 * Loads an XmlDocument from a file and saves it back. Save writes the whole document regardless of
 * xpathExpression.
 */
using System.Xml;

namespace WebAdmin.Util
{
    public class XmlEncryptor
    {
        #region Methods

        public XmlEncryptor()
        {}

        public void Load(XmlDocument doc, string file)
        {
            doc.Load(file);
        }

        public void Save(XmlDocument doc, string file, string xpathExpression)
        {
            doc.Save(file);
        }

        #endregion
    }
}
