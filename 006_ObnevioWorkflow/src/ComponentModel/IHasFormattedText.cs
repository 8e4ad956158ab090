namespace Obnevio.Workflow.ComponentModel
{
    /// <summary>
    /// RawText, the default (0), asks for no special format.
    /// </summary>
    public enum SpecialTextFormat
    {
        RawText = 0,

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
