namespace WebAuditReport {
    /// <summary>
    /// The kind of a log-in or log-out event.
    /// </summary>
    public class AuthenticationEventSubTypeFilter : EnumNameDisplayFilter {
        public AuthenticationEventSubTypeFilter(DisplayFilterType type) : base(type) {
        }
    }
}
