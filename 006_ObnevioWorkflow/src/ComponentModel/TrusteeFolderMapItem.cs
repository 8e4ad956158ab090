/*
 * Holds a pairing of a user's qualified name with a folder string, which can be copied and written
 * to or read back from XML. WriteXml writes the pair under one wrapper element, and ReadXml
 * expects that same layout in the same order.
 */
namespace Obnevio.Workflow.ComponentModel
{
  using System;
  using System.Xml.Serialization;
  using System.Xml;

  using Obnevio.Workflow;
  using Obnevio.Workflow.Activities;

  [Serializable]
  [Obnevio.ComponentModel.PrimitiveSerializable]
  public class TrusteeFolderMapItem : ICloneable, Obnevio.Serialization.ILfSerializable
  {
    public const string XmlElementName = "TrusteeFolderMapItem";
    private string userQualifiedName = string.Empty;
    private string folder = string.Empty;

    public TrusteeFolderMapItem()
    { }

    public TrusteeFolderMapItem(string userQualifiedName, string folder)
    {
      this.userQualifiedName = userQualifiedName;
      this.folder = folder;
    }

    public string UserQualifiedName { get { return this.userQualifiedName; } set { this.userQualifiedName = value; } }
    public string Folder { get { return this.folder; } set { this.folder = value; } }

    #region ICloneable Members

    /// <summary>
    /// MemberwiseClone copies both string references; strings are immutable, so setting a property
    /// on the clone leaves the original unchanged.
    /// </summary>
    public TrusteeFolderMapItem Clone()
    {
      return (TrusteeFolderMapItem)this.MemberwiseClone();
    }

    object ICloneable.Clone()
    {
      return this.Clone();
    }

    #endregion

    #region ILfSerializable Members

    public void ReadXml(XmlReader reader, Version version, IServiceProvider provider)
    {
      // If the reader is not on the wrapper element, nothing is consumed and both fields keep
      // their current values.
      if (reader.Name == TrusteeFolderMapItem.XmlElementName)
      {
        reader.Read();
        // Children are read by position, not by name: the first becomes the user name and the
        // second the folder, matching the order WriteXml writes them.
        this.userQualifiedName= reader.ReadElementContentAsString();
        this.folder = reader.ReadElementContentAsString();
        reader.ReadEndElement();
      }
    }

    public void WriteXml(XmlWriter writer, IServiceProvider provider)
    {
      writer.WriteStartElement(TrusteeFolderMapItem.XmlElementName);
      writer.WriteElementString("QualifiedName", this.userQualifiedName);
      writer.WriteElementString("Folder", this.folder);
      writer.WriteEndElement();
    }

    #endregion
  }
}
