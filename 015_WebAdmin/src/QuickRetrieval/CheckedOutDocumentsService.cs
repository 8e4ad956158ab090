/*
 * Lists checked-out documents in a jqGrid and undoes checkouts by entry id. Both go to an
 * ICheckoutDoc handler taken from the session's cached connection.
 */
using System;
using System.Linq;
using System.Web;
using WebAdminShared.DataObjects;
using WebAdminShared.Interfaces;
using RepAccessInterface;


namespace WebAdmin.QuickRetrieval
{
    public class CheckedOutDocumentsService : QuickRetrievalType
    {
        public CheckedOutDocumentsService() { }

        public CheckedOutDocumentsService(HttpContext c)
        {
            this.Context = c;
        }


        private ICheckoutDoc GetCheckoutDoc(String server, String repoName)
        {
            IRepositoryConnection iRepoCon = ConnectionCache.GetCurrent(Context.Session).GetConnection(server, repoName, Context.Session);
            return iRepoCon.CheckoutDoc();
        }

        public JqGrid<CheckedOutDocument> GetCheckedOutDocuments(String server, String repositoryName, JqRequestData reqData)
        {
            ICheckoutDoc iCheckout = GetCheckoutDoc(server, repositoryName);
            // reqData is passed by ref, so the handler may change the grid request. Process then
            // receives the updated request, not the one the caller sent.
            CheckedOutDocument[] list = iCheckout.GetCheckedOutDocs(ref reqData);
            return new JqGridHandler().Process<CheckedOutDocument>(reqData, list.ToList<CheckedOutDocument>());

        }


        /// <summary>
        /// Entry ids are forwarded as an int array, and an empty array is passed on without checks.
        /// </summary>
        public void UndoCheckout(String server, String repositoryName, int[] entryIDs)
        {
            ICheckoutDoc iCheckout = GetCheckoutDoc(server, repositoryName);
            iCheckout.UndoCheckout(entryIDs);
        }


    }
}
