namespace Obnevio.Workflow.ComponentModel
{
    /// <summary>
    /// Numbering starts at 1, so default(SpecialTextFormat), which is 0, is not a named format.
    /// </summary>
    public enum SpecialTextFormat
    {
        Plaintext = 1,

        Html = 2,

        Xml = 3,

        Rtf = 4
    }

    /// <summary>
    /// Text exposed in several formats. GetTextByFormat selects one by the enum.
    /// </summary>
    public interface IHasFormattedText
    {
        string Plaintext { get; }

        string Html { get; }

        string Rtf { get; }

        string Xml { get; }

        string GetTextByFormat( SpecialTextFormat format );
    }
}
