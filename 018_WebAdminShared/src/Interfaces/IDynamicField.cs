/*
 * Form logic rules for a template, read by string id and written by int id, plus column names of
 * an external table.
 */
using WebAdminShared.DataObjects;

namespace WebAdminShared.Interfaces
{
    public interface IDynamicField
    {
        TemplateDynamicFields GetAllFormLogicRules(string templateId);
        void EditFormLogicRules(int templateId, WebFormLogicRule[] rules);
        string[] GetExternalTableColumns(string tableName);
    }
}
