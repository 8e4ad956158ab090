/*
 * Exposes a trustee's security tags to the web admin. It lists secure tags with assignment flags,
 * applies assign and unassign requests, collects effective tags, and moves tag assignments to and
 * from XML. Instance methods act on the trustee whose SID string is passed as id, using the
 * session given to the constructor. The static parseXml and InsertXml are the import and export
 * halves: parseXml replaces a trustee's tags with those named in a tags element, and InsertXml
 * writes each tag's definition once per export plus each trustee's tag references.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Obnevio.RepositoryAccess;
using System.Security.Principal;
using WebAdminShared.DataObjects;
using WebAdminResources.Properties; 
using System.DirectoryServices;

namespace RepAccessWrapper
{
    public class WebAdminTrusteeTag : IWebaAdminTabBase<WebTrustee, string>
    {
        Session m_Session;

        public WebAdminTrusteeTag(Session session)
        {
            m_Session = session;
        }

        /// <summary>
        /// Returns a blank WebTrustee with an empty Name; the id is not read.
        /// </summary>
        public WebTrustee GetInfo(string id)
        {
            WebTrustee info = new WebTrustee();
            info.Name = "";

            return info;
        }

        /// <summary>
        /// Assignment is decided by name: each secure tag from Tag.EnumAll is marked assigned when
        /// its name is among the trustee's assigned tag names, and non-secure tags are left out.
        /// The SecurityIdentifier constructor throws on a malformed id string.
        /// </summary>
        public WebSecueTag[] GetTagsList(string id)
        {
            SecurityIdentifier sid = new SecurityIdentifier(id);
            TrusteeInfo trusteeinfo = Trustee.GetInfo(sid, m_Session);
            List<string> assignedtags = trusteeinfo.Tags.Select(t => t.TagName).ToList();
            List<WebSecueTag> taglist = new List<WebSecueTag>();
            foreach (TagInfo taginfo in Tag.EnumAll(m_Session))
            {
                //only return secure tags
                if (taginfo.IsSecure)
                {
                    WebSecueTag tag = new WebSecueTag();
                    tag.Name = taginfo.Name;
                    tag.ID = taginfo.Id;
                    tag.IsAssigned = assignedtags.Contains(taginfo.Name);
                    tag.Description = taginfo.Description;
                    taglist.Add(tag);
                }
            }

            return taglist.ToArray();
        }

        //Set assign tag
        public void SetassignTag(string id, WebTrustee info)
        {
            // Unassignments run before assignments, and the single Save at the end commits both.
            // Tag ids come from the two WebTrustee lists.
            SecurityIdentifier sid = new SecurityIdentifier(id);
            TrusteeInfo trusteeinfo = Trustee.GetInfo(sid, m_Session);

            //Unassigned tag
            foreach (int taginfo in info.UnassignTagList)
            {
                trusteeinfo.UnassignTag(Tag.GetInfo(taginfo, m_Session));
            }

            //Assign tags
            foreach (int taginfo in info.AssignTagList)
            {
                trusteeinfo.AssignTag(Tag.GetInfo(taginfo, m_Session));
            }

            //Save
            trusteeinfo.Save();
        }

        //Get effective tags
        public EffectiveInfo[] GetEffectiveTags(string id)
        {
            List<EffectiveInfo> infos = new List<EffectiveInfo>();

            // Everyone is traversed first and the trustee second, both appending to the same list.
            // SecurityIdentifier compares by value, so an id equal to Everyone is traversed only
            // once. The trustee's groups are stored on the traversal object before either call.
            SecurityIdentifier sid = new SecurityIdentifier(id);
            WebAdminTravel travel = new WebAdminTravel(m_Session);
            travel.m_trusteeGroups = travel.EnumTrusteeGroups(sid);
            //Has everyone group looked for the trustee free tags
            SecurityIdentifier everone = new SecurityIdentifier(WebTrusteeSid.EVERYONE_SID);
            travel.TravelEffectivetags(everone, ref infos);

            if (everone != sid)
                travel.TravelEffectivetags(sid, ref infos);

            return infos.ToArray();
        }

        public static void parseXml(XmlElement node, XmlNamespaceManager nsMgr, TrusteeInfo trusteeinfo, Session session)
        {
            // Without ManageTags the trustee is left untouched and is not saved.
            if (session.HasAnyPrivileges(Privileges.ManageTags))
            {
                // remove any tags that are currently defined
                XmlElement eleTags = (XmlElement)node.SelectSingleNode("child::ns:tags", nsMgr);
                // ToList copies the tags, so unassigning does not change the collection being
                // enumerated. Every existing tag is removed even when no tags element is present,
                // and the trustee is then saved with no tags.
                foreach (AssignedTag at in trusteeinfo.Tags.ToList())
                {
                    trusteeinfo.UnassignTag(at);
                }

                // add tags                
                TagInfo tagInfo;

                if (eleTags != null)
                {
                    foreach (XmlElement eleTag in eleTags)
                    {
                        try
                        {
                            // get TagInfo using tagID so that we can get the tag name
                            // and see if tagID exists
                            tagInfo = Tag.GetInfo(eleTag.InnerText, session);

                            // now that we have the name of the tag, assign it to the trustee
                            trusteeinfo.AssignTag(tagInfo);
                        }
                        catch (Exception e)
                        {
                            string strTemp = e.Message;
                            // just dont assign the tag, but keep processing
                        }
                    }
                }
                // One Save commits the removals and additions together.
                trusteeinfo.Save();
            }
        }

        /// <summary>
        /// _tagList is shared across calls for one export and records tags whose definitions are
        /// already written. Each tag is therefore defined once under repos, while every trustee
        /// still lists its own references under ele. Privileges are checked on curSession, but tag
        /// details are read through session. Nothing is written when the trustee has no tags or
        /// curSession lacks ManageTags.
        /// </summary>
        public static void InsertXml(XmlDocument xmldoc, ref XmlElement repos, ref XmlElement ele, ref List<AssignedTag> _tagList, Session session, TrusteeInfo trusteeinfo, Session curSession)
        {
            if (trusteeinfo.Tags.Count > 0 && curSession.HasAnyPrivileges(Privileges.ManageTags))
            {
                // add the name of the tag to DOM using the <tag tagid >
                // add the tag to the tag dictionary

                bool bNeedToListTags = false;
                // This first pass only decides whether a new definitions block is needed, so no
                // empty tags element is added when every tag is already defined.
                foreach (AssignedTag at in trusteeinfo.Tags)
                {
                    if (!_tagList.Contains(at))
                    {
                        bNeedToListTags = true;
                        break;
                    }
                }

                if (bNeedToListTags)
                {
                    // build the tag list info
                    XmlElement lstTags = xmldoc.CreateElement("tags");
                    lstTags.SetAttribute("version", "1.1");
                    lstTags.SetAttribute("app", Resources.STR_ADMIN_CURRENT_VERSION);
                    lstTags.SetAttribute("onconflict", "CC");
                    repos.AppendChild(lstTags);
                    
                    foreach (AssignedTag at in trusteeinfo.Tags)
                    {
                        if (!_tagList.Contains(at))
                        {
                            _tagList.Add(at);

                            // create the tag element
                            XmlElement eleTag = xmldoc.CreateElement("tag");
                            TagInfo tagInfo = Tag.GetInfo(at.TagId, session);
                            // Watermark position maps to a column and a row: wm_x is 0 for left, 1
                            // for center and otherwise 2; wm_y is 0 for top, 1 for middle and
                            // otherwise 2. Example: BottomRight gives wm_x 2 and wm_y 2, and
                            // MiddleLeft gives 0 and 1.
                            if (tagInfo.WatermarkPosition == WatermarkPosition.BottomLeft || tagInfo.WatermarkPosition == WatermarkPosition.MiddleLeft ||
                                tagInfo.WatermarkPosition == WatermarkPosition.TopLeft)
                            {
                                eleTag.SetAttribute("wm_x", "0");
                            }
                            else if (tagInfo.WatermarkPosition == WatermarkPosition.BottomCenter || tagInfo.WatermarkPosition == WatermarkPosition.MiddleCenter ||
                                tagInfo.WatermarkPosition == WatermarkPosition.TopCenter)
                            {
                                eleTag.SetAttribute("wm_x", "1");
                            }
                            else
                            {
                                eleTag.SetAttribute("wm_x", "2");
                            }
                            if (tagInfo.WatermarkPosition == WatermarkPosition.TopCenter || tagInfo.WatermarkPosition == WatermarkPosition.TopLeft ||
                                tagInfo.WatermarkPosition == WatermarkPosition.TopRight)
                            {
                                eleTag.SetAttribute("wm_y", "0");
                            }
                            else if (tagInfo.WatermarkPosition == WatermarkPosition.MiddleCenter || tagInfo.WatermarkPosition == WatermarkPosition.MiddleLeft ||
                                tagInfo.WatermarkPosition == WatermarkPosition.MiddleRight)
                            {
                                eleTag.SetAttribute("wm_y", "1");
                            }
                            else
                            {
                                eleTag.SetAttribute("wm_y", "2");
                            }
                            eleTag.SetAttribute("tag_id", at.TagId.ToString());
                            eleTag.SetAttribute("tag_name", at.TagName);
                            eleTag.SetAttribute("tag_descrip", tagInfo.Description);
                            // is_secure is written as 1 for every tag defined here.
                            eleTag.SetAttribute("is_secure", "1");
                            eleTag.SetAttribute("wm_text", tagInfo.WatermarkText);
                            eleTag.SetAttribute("wm_angle", tagInfo.WatermarkRotationAngle.ToString());
                            eleTag.SetAttribute("wm_size", tagInfo.WatermarkTextSize.ToString());
                            eleTag.SetAttribute("wm_required", tagInfo.IsWatermarkMandatory ? "1" : "0");
                            lstTags.AppendChild(eleTag);
                        }
                    }
                }

                // add the attributes list for the column
                XmlElement attrList = xmldoc.CreateElement("tags");
                // The per-trustee tags element under ele lists every assigned tag, including tags
                // whose definitions an earlier call wrote.
                ele.AppendChild(attrList);

                // add the attributes values
                // <tag tagid="">value</tag>
                foreach (AssignedTag at in trusteeinfo.Tags)
                {
                    XmlElement attr = xmldoc.CreateElement("tag");
                    attr.SetAttribute("tagid", at.TagId.ToString());
                    attr.InnerText = at.TagName;
                    attrList.AppendChild(attr);
                }
            }
        }
    }
}
