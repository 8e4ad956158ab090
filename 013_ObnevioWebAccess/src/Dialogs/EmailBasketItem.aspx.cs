/*
 * Holds a page range string and an integer id for an item, with no behavior of its own.
 */
using System.Web;

using Obnevio.WebAccess;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;

#region Attributes
#endregion

namespace Obnevio.WebAccess.Dialogs
{
	/// <summary>
	/// Summary description for EmailBasketItem.
	/// </summary>
	public class EmailBasketItem
	{
		public string pageRange;
        public int id;
	}
}
