/*
 * One grid row: a string id plus a cell value of the generic row type.
 */
using System;

namespace WebAdminShared.DataObjects
{
    [Serializable]
    public class JqGridRow<RowType>
    {
        public String id;
        public RowType cell;
    }
}
