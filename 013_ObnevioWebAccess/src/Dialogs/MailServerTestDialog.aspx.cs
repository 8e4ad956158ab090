/*
 * Fills in the mail server test dialog: OnLoad sets the OK and Cancel buttons before base
 * processing, then prefills the e-mail box from the "email" query value when one is given.
 */
using System;
using System.Text;
using System.Web.UI.HtmlControls;
using Obnevio.WebAccess.Resources;


namespace Obnevio.WebAccess.Dialogs
{
   public class MailServerTestDialog : DialogPage
   {
      protected HtmlForm form1;
      protected HtmlInputText EmailInput;

      protected override void OnLoad(EventArgs e)
      {
         OKName = StringTable.GetString("OK");
         OKFunc = "OKClick";
         ShowButtons = true;
         ShowCancel = true;

         base.OnLoad(e);

         // An absent or empty "email" value leaves the input as the markup defines it.
         string defaultEmailAddress = Request.QueryString["email"];
         if (!string.IsNullOrEmpty(defaultEmailAddress))
         {
            EmailInput.Value = defaultEmailAddress;
         }
      }
   }
}
