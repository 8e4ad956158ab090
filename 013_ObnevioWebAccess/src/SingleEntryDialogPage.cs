using System;
using System.Web;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Resources;
using LFSO91Lib;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.UI;

//base class for dialogs that work with a single entry
namespace Obnevio.WebAccess
{
	/// <summary>
	/// Subclasses must set Entry before calling base.OnLoad. When Entry is null, no name or icon is
	/// added.
	/// </summary>
	public class SingleEntryDialogPage : DialogPage
	{
		public ILFEntry Entry { get; protected set; }

		//in designer
		protected HtmlGenericControl IconContainer { get; set; }

		protected override void OnLoad(EventArgs e)
		{
			if (Entry != null)
			{
				AddEntryNameAndIcon();
			}

			base.OnLoad(e);
		}

		private void AddEntryNameAndIcon()
		{
			// Pages without an IconContainer skip the name and icon entirely.
			if(IconContainer != null)
			{
				string name = Entry.Name;
				string fullPath = Entry.FullPath;
				// The "../" prefix makes the icon path relative to the dialog folder.
				string iconPath = "../" + EntryHelper.GetIconPathFromEntry(Entry.ID, Entry.Database, Server);

				//container wrapping as big a wrap as we please
				IconContainer.Style.Add(HtmlTextWriterStyle.Margin, "0px 0px 3px 0px"); //put a little margin on the bottom
				// Together with nowrap on the name, this clips a long name instead of widening the
				// dialog.
				IconContainer.Style.Add(HtmlTextWriterStyle.Overflow, "hidden");
				IconContainer.Style.Add(HtmlTextWriterStyle.Cursor, "default"); //normal mouse
				// The full path shows as a tooltip, because only the name is displayed.
				IconContainer.Attributes.Add("title", fullPath);

				Image iconImage = new Image();
				iconImage.ImageUrl = iconPath;

				HtmlGenericControl nameContainer = new HtmlGenericControl("span");
				nameContainer.Style.Add(HtmlTextWriterStyle.WhiteSpace, "nowrap"); //don't let the name wrap
				nameContainer.InnerText = name; //encodes it

				//make a table cell to hold the image
				TableCell imageCell = new TableCell();
				imageCell.Controls.Add(iconImage);
				
				//make a table cell to hold the name
				TableCell nameCell = new TableCell();
				nameCell.Controls.Add(nameContainer);

				//make a table row to hold the cells
				TableRow theRow = new TableRow();
				theRow.Cells.Add(imageCell);
				theRow.Cells.Add(nameCell);

				//shove the row into a table
				Table iconTable = new Table();
				iconTable.Rows.Add(theRow);

				//and put the table into the icon container
				IconContainer.Controls.Add(iconTable);
			}
		}
	}
}
