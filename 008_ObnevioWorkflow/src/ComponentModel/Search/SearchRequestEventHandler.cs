namespace Obnevio.Workflow.ComponentModel.Search
{
    /// <summary>
    /// Event handler containing arguments for search events.
    /// </summary>
    public delegate void SearchRequestEventHandler(object sender, SearchRequestedEventArgs e);
}
