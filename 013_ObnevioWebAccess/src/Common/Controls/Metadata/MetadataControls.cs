namespace Obnevio.WebAccess.Common.Controls.Metadata
{
    /// <summary>The metadata panes of an entry, filled by the client through the metadata handler.</summary>
    public class MetadataCoordinator : ClientControl { }

    public class FieldControl : ClientControl { }

    public class TagsControl : ClientControl { }

    public class LinksControl : ClientControl { }

    public class LinkedGroupsControl : ClientControl { }

    public class DigitalSignaturesControl : ClientControl { }

    public class JournalControl : ClientControl { }
}
