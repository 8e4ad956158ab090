/*
 * Shows a dialog with its cancel button hidden, setting that flag before base.OnLoad runs and
 * adding nothing else.
 */
using System;
using Obnevio.DistributedProcessing;
using Obnevio.DistributedProcessing.Common;
using Brettle.Web.NeatUpload;
using Obnevio.WebAccess.Common.Scanning;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Resources;
using System.Web;
using System.Web.UI.HtmlControls;
using LFSO91Lib;

namespace Obnevio.WebAccess.Dialogs.Scanning
{
    public class Running : DialogPage
    {
        protected HtmlForm form1;

        protected override void OnLoad(EventArgs e)
        {
            ShowCancel = false;
            base.OnLoad(e);
        }
    }
}
