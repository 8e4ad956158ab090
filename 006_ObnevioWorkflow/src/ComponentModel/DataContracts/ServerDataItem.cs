namespace Obnevio.Workflow.ComponentModel.DataContracts
{
    using System;

    /// <summary>
    /// A named value exchanged with the workflow server, such as a workflow parameter.
    /// </summary>
    [Serializable]
    public class ServerDataItem
    {
        public string Key { get; set; }

        public string Type { get; set; }

        public string Value { get; set; }
    }
}
