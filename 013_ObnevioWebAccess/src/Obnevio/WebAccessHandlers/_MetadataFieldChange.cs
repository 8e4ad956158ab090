namespace Obnevio.WebAccessHandlers
{
    /// <summary>
    /// A class to wrap a changed field value along with it's lowest index
    /// </summary>
    class _MetadataFieldChange
    {
        public int FieldID { get; set; }
        public string NewValue { get; set; }
        public int LowestIndex { get; set; }

        public _MetadataFieldChange(int fieldId, string newValue, int lowestIndex)
        {
            this.FieldID = fieldId;
            this.NewValue = newValue;
            this.LowestIndex = lowestIndex;
        }
    }
}
