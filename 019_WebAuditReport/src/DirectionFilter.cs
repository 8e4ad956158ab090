namespace WebAuditReport {
    /// <summary>
    /// The direction of a transfer (import or export, in or out).
    /// </summary>
    public class DirectionFilter : EnumNameDisplayFilter {
        public DirectionFilter(DisplayFilterType type) : base(type) {
        }
    }
}
