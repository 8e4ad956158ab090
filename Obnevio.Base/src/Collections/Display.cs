namespace Obnevio.Collections
{
    using System.Collections.Generic;

    /// <summary>
    /// A value shown in a list under a display text. Two displays are equal when their values
    /// are, so a list item can be found again from its value alone.
    /// </summary>
    public class Display<T>
    {
        public Display(T value)
            : this(value, null)
        {
        }

        public Display(T value, string displayValue)
        {
            this.Value = value;
            this.DisplayValue = displayValue;
        }

        public T Value { get; set; }

        /// <summary>
        /// The text shown; when null, the value's own text.
        /// </summary>
        public string DisplayValue { get; set; }

        public override string ToString()
        {
            if (this.DisplayValue != null)
            {
                return this.DisplayValue;
            }
            return this.Value != null ? this.Value.ToString() : string.Empty;
        }

        public override bool Equals(object obj)
        {
            Display<T> other = obj as Display<T>;
            return other != null && EqualityComparer<T>.Default.Equals(this.Value, other.Value);
        }

        public override int GetHashCode()
        {
            return EqualityComparer<T>.Default.GetHashCode(this.Value);
        }
    }
}
