/*
 * Lists four save modes, numbered 0 to 3.
 */
namespace Obnevio.Workflow.ComponentModel
{
    public enum SaveType
    {
        Save = 0,
        SaveAs = 1,
        IfFilenameIsNullSaveAs = 2,
        AutoSave = 3,
    }
}
