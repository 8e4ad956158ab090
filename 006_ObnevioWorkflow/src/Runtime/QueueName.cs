/*
 * Wraps a queue's name as a string and gives it value equality, hashing, ordering and XML reading
 * and writing. A name can come from a Guid, from any IComparable's text or from a raw string. The
 * default struct, EmptyQueue, holds a null name. Equality and comparison work on the stored text,
 * so a QueueName built from a Guid matches that Guid's string form, and it also matches a string
 * with the same text.
 */
using System;
using System.Xml;
namespace Obnevio.Workflow.Runtime
{
    [Serializable]
    public struct QueueName : IComparable, IComparable<QueueName>, IEquatable<QueueName>, IComparable<string>, IComparable<Guid>
    {
        /// <summary>
        /// This is null for the default struct. It is empty when built from a null IComparable,
        /// from an empty string, or by a read that finds no element.
        /// </summary>
        private string queueName;

        public static QueueName EmptyQueue;

        static QueueName()
        {
            EmptyQueue = new QueueName();
        }

        /// <param name="guid"></param>
        public QueueName(Guid guid)
        {
            // The name is stored in Guid.ToString()'s default hyphenated form, the same form
            // CompareTo(Guid) produces, so the two compare as zero.
            queueName = guid.ToString();
        }

        /// <param name="name"></param>
        public QueueName(IComparable name)
        {
            // A null IComparable gives an empty name rather than null.
            queueName = name != null ? name.ToString() : string.Empty;
        }

        /// <param name="name"></param>
        public QueueName(string name)
        {
            queueName = name;
        }

        public static QueueName NewQueueName()
        {
            return new QueueName(Guid.NewGuid());
        }

        /// <param name="left"></param>
        /// <param name="right"></param>
        public static bool operator ==(QueueName left, QueueName right)
        {
            // Null and empty names count as equal here, so EmptyQueue == new
            // QueueName(string.Empty) is true. Equals(QueueName) compares the raw strings and
            // gives false for that same pair.
            if (String.IsNullOrEmpty(left.queueName) && String.IsNullOrEmpty(right.queueName))
            {
                return true;
            }
            return String.Equals(left.queueName, right.queueName);
        }

        /// <param name="left"></param>
        /// <param name="right"></param>
        public static bool operator !=(QueueName left, QueueName right)
        {
            if (String.IsNullOrEmpty(left.queueName) && String.IsNullOrEmpty(right.queueName))
            {
                return false;
            }
            return !String.Equals(left.queueName, right.queueName);
        }

        /// <param name="writer"></param>
        /// <param name="queueName"></param>
        public static void WriteToXml(XmlWriter writer, QueueName queueName)
        {
            WriteToXml(writer, queueName, string.Empty, false);
        }

        /// <param name="writer"></param>
        /// <param name="queueName"></param>
        /// <param name="elementName"></param>
        /// <param name="saveAsAttribute"></param>
        public static void WriteToXml(XmlWriter writer, QueueName queueName, string elementName, bool saveAsAttribute)
        {
            if (String.IsNullOrEmpty(elementName))
            {
                // A null or empty element name falls back to QueueName, the same default
                // ReadFromXml uses, so a write and a read with default names round-trip.
                elementName = "QueueName";
            }
            if (saveAsAttribute)
            {
                writer.WriteAttributeString(elementName, queueName.queueName);
            }
            else
            {
                writer.WriteElementString(elementName, queueName.queueName);
            }
        }

        /// <param name="reader"></param>
        public static QueueName ReadFromXml(XmlReader reader)
        {
            return ReadFromXml(reader, string.Empty, false);
        }

        /// <param name="reader"></param>
        /// <param name="elementName"></param>
        /// <param name="readFromAttribute"></param>
        public static QueueName ReadFromXml(XmlReader reader, string elementName, bool readFromAttribute)
        {
            if (String.IsNullOrEmpty(elementName))
            {
                elementName = "QueueName";
            }
            string queueName = string.Empty;
            if (readFromAttribute)
            {
                // A missing attribute makes GetAttribute return null, which yields a queue equal
                // to EmptyQueue.
                queueName = reader.GetAttribute(elementName);
            }
            else
            {
                // If the reader is not on the named element, nothing is consumed and an empty name
                // is returned. Otherwise ReadElementContentAsString moves the reader past the end
                // tag.
                if (reader.Name == elementName)
                {
                    queueName = reader.ReadElementContentAsString();
                }
            }

            return new QueueName(queueName);
        }
        #region IEquatable<QueueName> Members

        /// <param name="obj"></param>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            // Any object whose ToString text equals the name counts as equal, so a plain string or
            // a Guid that spells the name also returns true.
            string queue = obj.ToString();
            return String.Equals(queue, queueName);
        }
        #endregion

        /// <returns>the hash code of the current queue</returns>
        public override int GetHashCode()
        {
            // A null name, as in EmptyQueue, hashes to 0 instead of throwing.
            return queueName == null ? 0 : queueName.GetHashCode();
        }

        public override string ToString()
        {
            return queueName;
        }

        #region IComparable<string> Members

        public int CompareTo(string other)
        {
            // A queue with a null name, such as EmptyQueue, sorts before any non-null string; the
            // Guid overload does the same.
            return String.Compare(queueName, other);
        }

        #endregion

        #region IComparable<Guid> Members

        public int CompareTo(Guid other)
        {
            return String.Compare(queueName, other.ToString());
        }

        #endregion

        #region IEquatable<QueueName> Members

        public bool Equals(QueueName other)
        {
            return String.Equals(queueName, other.queueName);
        }

        #endregion

        #region IComparable<QueueName> Members

        public int CompareTo(QueueName other)
        {
            return String.Compare(other.queueName, queueName);
        }

        #endregion

        #region IComparable Members

        public int CompareTo(object obj)
        {
            string otherQueue = String.Empty;
            if (obj != null)
            {
                otherQueue = obj.ToString();
            }
            // A null argument is compared as an empty name, and any other object by its ToString
            // text.
            return String.Compare(otherQueue, queueName);
        }

        #endregion
    }
}
