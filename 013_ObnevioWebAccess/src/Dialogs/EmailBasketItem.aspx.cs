using System.Web;

using Obnevio.WebAccess;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Actions;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Common.Navigation;
using Obnevio.WebAccess.Common.Navigation.ActionHandlers;
using Obnevio.WebAccess.Common.Navigation.ActionResults;
using Obnevio.WebAccess.Common.Document;
using Obnevio.WebAccess.Common.Fields;
using Obnevio.WebAccess.Common.Session;
using Obnevio.WebAccess.Common.Session.SearchResults;
using Obnevio.WebAccess.Common.Session.FolderBrowsing;
using Obnevio.WebAccess.Common.Session.SearchHistory;
using Obnevio.WebAccess.Common.Session.DocumentViewer;

#region Attributes
#endregion

namespace Obnevio.WebAccess.Dialogs
{
	/// <summary>
	/// Summary description for EmailBasketItem.
	/// </summary>
	public class EmailBasketItem
	{
		/// <summary>
		/// Page range to send for the item, kept as text as given.
		/// </summary>
		public string pageRange;
        /// <summary>
        /// Entry id of the basket item.
        /// </summary>
        public int id;
	}
}
