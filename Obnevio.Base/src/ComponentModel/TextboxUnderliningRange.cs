namespace Obnevio.ComponentModel
{
    using System.Drawing;

    /// <summary>
    /// The characters Start to End (inclusive) of a text box, underlined in a color.
    /// </summary>
    public class TextboxUnderliningRange
    {
        public TextboxUnderliningRange(int start, int end, Color color)
        {
            this.Start = start;
            this.End = end;
            this.Color = color;
        }

        public int Start { get; private set; }

        public int End { get; private set; }

        public Color Color { get; private set; }
    }

    /// <summary>
    /// Hides a property from the code the designer writes for a value (primitive serialization).
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Property)]
    public class PrimitiveSerializationVisbilityAttribute : System.Attribute
    {
        public PrimitiveSerializationVisbilityAttribute(bool visible)
        {
            this.Visible = visible;
        }

        public bool Visible { get; private set; }
    }

    /// <summary>
    /// Window messages the controls handle themselves.
    /// </summary>
    public static class UnsafeNativeMethods
    {
        public const int WM_PAINT = 0x000F;
    }
}
