namespace Obnevio
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Runtime.Serialization.Formatters.Binary;
    using System.Text;
    using System.Windows.Forms;

    /// <summary>
    /// Helpers on names and texts shown to users.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// Returns the name, made unique against the names taken by appending a number ("Name 2",
        /// "Name3"...). The number is appended only when needed unless alwaysAppendNumber; it is
        /// separated by a space when separateWithSpace, and counting starts at 2 when
        /// startAtTwo (else at 1).
        /// </summary>
        public static string Uniquify(this string name, IEnumerable<string> takenNames, bool alwaysAppendNumber, bool separateWithSpace, bool startAtTwo, StringComparison comparison)
        {
            List<string> taken = new List<string>(takenNames ?? new string[0]);
            Predicate<string> isTaken = candidate => taken.Exists(n => string.Equals(n, candidate, comparison));

            if (!alwaysAppendNumber && !isTaken(name))
            {
                return name;
            }

            string separator = separateWithSpace ? " " : string.Empty;
            for (int number = startAtTwo ? 2 : 1; ; number++)
            {
                string candidate = name + separator + number.ToString(CultureInfo.InvariantCulture);
                if (!isTaken(candidate))
                {
                    return candidate;
                }
            }
        }

        /// <summary>
        /// True when every value is null or empty (or there are none).
        /// </summary>
        public static bool OnlyHasEmptyValues(this string[] values)
        {
            return values == null || Array.TrueForAll(values, string.IsNullOrEmpty);
        }

        public static bool HasAlphaNumericCharacters(this string text)
        {
            if (text != null)
            {
                foreach (char c in text)
                {
                    if (char.IsLetterOrDigit(c))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public static bool HasInvalidFileCharacters(this string text)
        {
            return text != null && text.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0;
        }

        /// <summary>
        /// True when the first letter of the text reads in the direction given (right to left for
        /// Hebrew or Arabic letters); texts without letters are right either way.
        /// </summary>
        public static bool HasCorrectRightToLeftness(this string text, bool rightToLeft)
        {
            if (text != null)
            {
                foreach (char c in text)
                {
                    if (IsRightToLeftLetter(c))
                    {
                        return rightToLeft;
                    }
                    if (char.IsLetter(c))
                    {
                        return !rightToLeft;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Breaks the text between words so that no line is wider than maxWidth pixels in the font
        /// (a word longer than that stays on a line of its own).
        /// </summary>
        public static string InsertLineBreaks(this string text, int maxWidth, Font font)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            StringBuilder result = new StringBuilder();
            string line = string.Empty;
            foreach (string word in text.Split(' '))
            {
                string candidate = line.Length == 0 ? word : line + " " + word;
                if (line.Length > 0 && TextRenderer.MeasureText(candidate, font).Width > maxWidth)
                {
                    result.Append(line).Append('\n');
                    line = word;
                }
                else
                {
                    line = candidate;
                }
            }
            return result.Append(line).ToString();
        }

        /// <summary>
        /// Shortens a path longer than maxLength to its root, "..." and as much of its end as fits
        /// (always the file name).
        /// </summary>
        public static string GetShortenedPath(this string path, int maxLength)
        {
            if (string.IsNullOrEmpty(path) || path.Length <= maxLength)
            {
                return path;
            }

            const string Ellipsis = "...";
            string root = Path.GetPathRoot(path) ?? string.Empty;
            string fileName = Path.GetFileName(path);
            int tailLength = Math.Max(fileName.Length, maxLength - root.Length - Ellipsis.Length - 1);
            string tail = path.Substring(Math.Max(path.Length - tailLength, root.Length));
            return root + Ellipsis + (tail.StartsWith(Path.DirectorySeparatorChar.ToString()) || tail.StartsWith("\\") ? tail : Path.DirectorySeparatorChar + tail);
        }

        /// <summary>
        /// The short date and the time with seconds, in the culture (the current one when null).
        /// </summary>
        public static string GetShortDateTimeStringWithSeconds(this DateTime value, CultureInfo culture)
        {
            culture = culture ?? CultureInfo.CurrentCulture;
            return value.ToString(culture.DateTimeFormat.ShortDatePattern + " " + culture.DateTimeFormat.LongTimePattern, culture);
        }

        public static bool IsEmpty(this IEnumerable items)
        {
            return items == null || !items.GetEnumerator().MoveNext();
        }

        /// <summary>
        /// Cuts the text into pieces of the length (the last one may be shorter).
        /// </summary>
        public static string[] Split(this string text, int length)
        {
            if (length <= 0)
            {
                throw new ArgumentOutOfRangeException("length");
            }
            List<string> pieces = new List<string>();
            for (int start = 0; start < text.Length; start += length)
            {
                pieces.Add(text.Substring(start, Math.Min(length, text.Length - start)));
            }
            return pieces.ToArray();
        }

        /// <summary>
        /// Whether one of the texts equals the value in the comparison.
        /// </summary>
        public static bool Contains(this IEnumerable<string> values, string value, StringComparison comparison)
        {
            foreach (string item in values)
            {
                if (string.Equals(item, value, comparison))
                {
                    return true;
                }
            }
            return false;
        }

        private static bool IsRightToLeftLetter(char c)
        {
            return (c >= '\u0590' && c <= '\u08FF') || (c >= '\uFB1D' && c <= '\uFDFF') || (c >= '\uFE70' && c <= '\uFEFF');
        }
    }

    /// <summary>
    /// Copies of values kept in properties.
    /// </summary>
    public static class ObjectExtensions
    {
        /// <summary>
        /// A copy of the value: ICloneable values clone themselves, strings and value types are
        /// their own copy, lists are copied item by item and other serializable objects through
        /// serialization; anything else is shared.
        /// </summary>
        public static object Clone(this object value)
        {
            if (value == null || value is string || value.GetType().IsValueType)
            {
                return value;
            }
            if (value is ICloneable)
            {
                return ((ICloneable)value).Clone();
            }
            if (value is IList && value.GetType().GetConstructor(Type.EmptyTypes) != null)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in (IList)value)
                {
                    copy.Add(item.Clone());
                }
                return copy;
            }
            if (value.GetType().IsSerializable)
            {
                BinaryFormatter formatter = new BinaryFormatter();
                using (MemoryStream stream = new MemoryStream())
                {
                    formatter.Serialize(stream, value);
                    stream.Position = 0;
                    return formatter.Deserialize(stream);
                }
            }
            return value;
        }
    }
}
