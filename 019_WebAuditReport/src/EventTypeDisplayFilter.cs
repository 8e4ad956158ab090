namespace WebAuditReport {
    /// <summary>
    /// The type of an audited event.
    /// </summary>
    public class EventTypeDisplayFilter : EnumNameDisplayFilter {
        public EventTypeDisplayFilter(DisplayFilterType type) : base(type) {
        }
    }
}
