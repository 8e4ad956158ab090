namespace Obnevio.Workflow.ComponentModel
{
   using System;
   using System.ComponentModel;
   using System.Globalization;
   using System.IO;
   using System.Xml;

   /// <summary>
   /// Converts an <see cref="EntryInformation82"/> to and from the XML its WriteXml writes.
   /// </summary>
   public class EntryInformationTypeConverter : TypeConverter
   {
      /// <summary>
      /// Only strings are accepted; anything else goes to the base converter.
      /// </summary>
      public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
      {
         return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
      }

      public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
      {
         return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
      }

      public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
      {
         string xml = value as string;
         if (xml != null)
         {
            // The string must be XML in the form that ConvertTo produces.
            return EntryInformation82.DeserializeFromXml(xml);
         }
         return base.ConvertFrom(context, culture, value);
      }

      public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
      {
         EntryInformation82 entry = value as EntryInformation82;
         if (entry != null && destinationType == typeof(string))
         {
            StringWriter text = new StringWriter(CultureInfo.InvariantCulture);
            // There is no XML declaration, so the string holds only what WriteXml writes and
            // ConvertFrom can read it back.
            using (XmlWriter writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
               entry.WriteXml(writer);
            }
            // The using block has disposed the XmlWriter, so its buffered output is now in the
            // text.
            return text.ToString();
         }
         return base.ConvertTo(context, culture, value, destinationType);
      }
   }
}
