namespace Obnevio.Serialization
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Xml.Serialization;

    /// <summary>
    /// Writes objects with public properties to XML text (for the clipboard, for instance) and
    /// reads them back.
    /// </summary>
    public class ObjectSerializer
    {
        private static readonly ObjectSerializer instance = new ObjectSerializer();

        public static ObjectSerializer Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Throws on null rather than writing nothing, because the serializer is chosen by the
        /// value's runtime type.
        /// </summary>
        public string Serialize(object value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            using (StringWriter writer = new StringWriter())
            {
                // The serializer is built for the runtime type, so the properties a subclass adds
                // are written too.
                new XmlSerializer(value.GetType()).Serialize(writer, value);
                return writer.ToString();
            }
        }

        public T Deserialize<T>(string text)
        {
            using (StringReader reader = new StringReader(text))
            {
                // The text has to have been written for T itself.
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }
    }
}
