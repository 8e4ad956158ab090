/*
 * Turns comma-separated file names and error texts from the query string into JSON arrays, and
 * counts the invalid items for the page's script. OK, cancel and close are all wired to client
 * functions by name.
 */
using System;
using Obnevio.WebAccess.Resources;
using System.Web.Script.Serialization;

namespace Obnevio.WebAccess.Dialogs
{
	/// <summary>
	/// Displays the files that are not supported.
	/// </summary>
	public partial class NotSupportedFiles : DialogPage
	{
		public string name;
		public string error;
		public string nameArray;
		public string errorArray;
		public string numInvalid;
		public string numValid;
		public int itemNum;
		protected override void OnLoad(EventArgs e)
		{
			OKName = StringTable.GetString("OK");
			OKFunc = "OKClick";
			CancelFunc = "CancelClick";
			CloseFunc = "CancelClick";
			name = Request.QueryString["n"];
			error = Request.QueryString["e"];
			numValid = Request.QueryString["num"];
			// The count is the number of comma-separated parts, so "a,b,c" gives itemNum 3. If "e"
			// is absent, error is null and Split throws.
			string[] split = error.Split(',');
			itemNum = split.Length;
			numInvalid = itemNum.ToString();
			System.Web.Script.Serialization.JavaScriptSerializer oJS = new JavaScriptSerializer();
			// Each array is a JSON string; for example "a,b" becomes ["a","b"].
			nameArray = oJS.Serialize(name.Split(','));
			errorArray = oJS.Serialize(error.Split(','));
			
			base.OnLoad(e);
		}
	}
}
