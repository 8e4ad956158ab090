namespace Obnevio.Collections
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Two values kept together. Pairs are equal when both values are equal.
    /// </summary>
    [Serializable]
    public class Pair<TFirst, TSecond>
    {
        public Pair()
        {
        }

        public Pair(TFirst first, TSecond second)
        {
            this.First = first;
            this.Second = second;
        }

        public TFirst First { get; set; }

        public TSecond Second { get; set; }

        /// <summary>
        /// The as-cast also accepts subclasses, so a derived pair with equal values compares equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            Pair<TFirst, TSecond> other = obj as Pair<TFirst, TSecond>;
            return other != null
                && EqualityComparer<TFirst>.Default.Equals(this.First, other.First)
                && EqualityComparer<TSecond>.Default.Equals(this.Second, other.Second);
        }

        public override int GetHashCode()
        {
            // With XOR, (a, b) and (b, a) hash alike, as does any pair with equal halves. First
            // and Second are settable, so changing them on a pair held in a hash set loses it
            // there.
            return EqualityComparer<TFirst>.Default.GetHashCode(this.First) ^ EqualityComparer<TSecond>.Default.GetHashCode(this.Second);
        }

        public override string ToString()
        {
            return string.Format("{0}: {1}", this.First, this.Second);
        }
    }
}
