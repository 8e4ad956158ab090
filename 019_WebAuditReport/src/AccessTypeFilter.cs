namespace WebAuditReport {
    /// <summary>
    /// The kind of access an event was made with.
    /// </summary>
    public class AccessTypeFilter : EnumNameDisplayFilter {
        public AccessTypeFilter(DisplayFilterType type) : base(type) {
        }
    }
}
