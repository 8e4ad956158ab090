/*
 * Confirms either versioning all documents or switching automatic versioning of a folder's
 * children on or off, using Yes/No buttons. OnLoad maps "t" ("DOC" or "FOL") to an entry type and
 * "e" to the on/off flag. The title and warning properties choose localized strings from these two
 * values.
 */
using System;
using System.Web;
using System.Web.UI.HtmlControls;
using Obnevio.WebAccess.Resources;
using Obnevio.WebAccess.Common;

namespace Obnevio.WebAccess.Dialogs
{
    public class VersionAllConfirm : DialogPage
    {
        /// <summary>
        /// Set only in OnLoad, so both properties depend on OnLoad having run first.
        /// </summary>
        private LFSO91Lib.Entry_Type m_entryType;
        private bool m_isEnable; 
        protected HtmlForm form1;
     
        public string DialogTitle
        {
            get
            {
                LFSO91Lib.Entry_Type entryType = m_entryType;

                // For documents the on/off flag plays no part.
                if (entryType == LFSO91Lib.Entry_Type.FT_DOCUMENT)
                {
                    return GetString("PLACE_ALL_DOCS_UNDER_VERSION_CONTROL");
                }
                else if (entryType == LFSO91Lib.Entry_Type.FT_FOLDER)
                {
                    if (m_isEnable)
                    {
                        return GetString("AUTO_VERSION_CHILDREN_ON_ACTION");
                    }
                    else
                    {
                        return GetString("AUTO_VERSION_CHILDREN_OFF_ACTION");
                    }
                }

                // Any other type, including the FT_UNKNOWN set for an unrecognized "t", throws, so
                // reading the title fails for such a request.
                throw new InvalidOperationException();
            }
        }

        public string WarningMessage
        {
            get
            {
                LFSO91Lib.Entry_Type entryType = m_entryType;
                if (entryType == LFSO91Lib.Entry_Type.FT_DOCUMENT)
                {
                    return GetString("VERSION_ALL_EXISTING_DOCS_WARNING_MESSAGE");
                }
                else if (entryType == LFSO91Lib.Entry_Type.FT_FOLDER)
                {
                    if (m_isEnable)
                    {
                        return GetString("CONFIRM_TURN_AUTO_VERSION_ON");
                    }
                    else
                    {
                        return GetString("CONFIRM_TURN_AUTO_VERSION_OFF");
                    }
                }

                throw new InvalidOperationException();
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            string entryType = Request["t"];
            if (string.Equals(entryType, "DOC"))
            {
                m_entryType = LFSO91Lib.Entry_Type.FT_DOCUMENT;
            }
            else if (string.Equals(entryType, "FOL"))
            {
                m_entryType = LFSO91Lib.Entry_Type.FT_FOLDER;
            }
            else
            {
                m_entryType = LFSO91Lib.Entry_Type.FT_UNKNOWN;
            }

            // Only exactly "1" means enable; missing or other values mean disable. For example,
            // t=FOL&e=0 yields the auto-version-off title and warning.
            m_isEnable = string.Equals(Request["e"], "1");
            
            IsYesNoCancel = true;
            ShowCancel = false;
            YesFunc = "YesClick";
            NoFunc = "NoClick";
                      
            base.OnLoad(e);
        }
    }
}
