namespace WebAuditReport {
    /// <summary>
    /// The kind of an audit value, which picks the filter that formats it (DisplayFilter.GetFilter).
    /// </summary>
    public enum DisplayFilterType {
        EVENT_TYPE,
        HEX,
        STRING,
        LSFO_ERROR,
        SID,
        SECDESC,
        BIN,
        SEC_MASK,
        NULL,
        PATH,
        ANNOTATION_TYPE,
        FIELD_TYPE,
        UTC_TIME,
        DATE,
        CUSTOM_DATA,
        AUTH_EVENT_SUBTYPE,
        PAGE_PART,
        BIG_INT,
        DIRECTION,
        ACCESS_TYPE,
        WATERMARK
    }
}
