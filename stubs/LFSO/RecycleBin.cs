// Stands in for LFSO91Lib's recycle bin (LFRecycleBin, its listing and entries): deleted entries,
// pages and electronic files kept by the in-memory repository until purged or restored.
using System;
using System.Collections.Generic;
using System.Linq;

namespace LFSO91Lib
{
    public class ILFRecycleBin : ILFObject
    {
        internal static void Recycle(LFDatabase db, SNode n, Recycle_Bin_Type kind)
        {
            var r = db.R;
            lock (Store.Sync)
            {
                var item = new SRecycled { Node = n, By = db.User.Name, Kind = kind, Path = r.PathOf(n) };
                var stack = new List<SNode> { n };
                for (int i = 0; i < stack.Count; i++) stack.AddRange(r.Children(stack[i].Id));
                foreach (var x in stack) r.Nodes.Remove(x.Id);
                item.Children.AddRange(stack.Skip(1));
                r.Links.RemoveAll(l => stack.Any(x => x.Id == l.Source || x.Id == l.Target));
                if (r.UseRecycleBin) r.Recycle.Add(item);
            }
        }
        internal static void RecyclePages(LFDatabase db, SNode doc, List<SPage> pages)
        {
            var copy = new SNode { Id = doc.Id, Name = doc.Name, ParentId = doc.ParentId, Type = Entry_Type.Document, Pages = pages.ToList(), Guid = doc.Guid };
            if (db.R.UseRecycleBin) lock (Store.Sync) db.R.Recycle.Add(new SRecycled { Node = copy, By = db.User.Name, Kind = Recycle_Bin_Type.RB_PAGE, Path = db.R.PathOf(doc) });
        }
        internal static void RecycleElect(LFDatabase db, SNode doc)
        {
            var copy = new SNode { Id = doc.Id, Name = doc.Name, ParentId = doc.ParentId, Type = Entry_Type.Document, Elect = doc.Elect, Guid = doc.Guid };
            if (db.R.UseRecycleBin) lock (Store.Sync) db.R.Recycle.Add(new SRecycled { Node = copy, By = db.User.Name, Kind = Recycle_Bin_Type.RB_EDOC, Path = db.R.PathOf(doc) });
        }
        List<SRecycled> Mine { get { var u = Db.User; return Db.R.Recycle.Where(x => u.Admin || x.By == u.Name).ToList(); } }

        public LFRecycleBinListing GetListing(int rows, Recycle_Bin_Column sortColumn, Sort_Direction direction)
        {
            // Only the entry name column changes the order here; any other sort column leaves the
            // rows in deletion-time order, while the library sorts by the column asked for.
            var list = Mine.OrderBy(x => x.Deleted).ToList();
            if (sortColumn == Recycle_Bin_Column.RCBCOL_ENTRY_NAME) list = list.OrderBy(x => x.Node.Name, StringComparer.OrdinalIgnoreCase).ToList();
            if (direction == Sort_Direction.SD_DESCENDING) list.Reverse();
            return new LFRecycleBinListing { Db = Db, Rows = list };
        }
        /// <summary>Puts an entry (and what was deleted with it) back at the given path; a page or file goes back to its document.</summary>
        public void RestoreByID(int id, string path)
        {
            var item = Mine.LastOrDefault(x => x.Node.Id == id); if (item == null) throw Err.NotFound();
            var r = Db.R; path = path?.Replace('/', '\\');
            lock (Store.Sync)
            {
                if (item.Kind == Recycle_Bin_Type.RB_FULLENTRY)
                {
                    var parentPath = path == null ? null : path.Substring(0, Math.Max(0, path.TrimEnd('\\').LastIndexOf('\\')));
                    var parent = (parentPath == null ? r.Node(item.Node.ParentId) : r.ByPath(parentPath)) ?? r.Node(1);
                    Db.Need(parent, Access_Right.CreateDocument);
                    item.Node.ParentId = parent.Id;
                    var name = path == null ? item.Node.Name : path.Substring(path.TrimEnd('\\').LastIndexOf('\\') + 1);
                    if (r.Children(parent.Id).Any(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase))) throw Err.Make(LFError.NAME_CONFLICT, "An entry named '" + name + "' already exists.");
                    item.Node.Name = name;
                    r.Nodes[item.Node.Id] = item.Node; foreach (var c in item.Children) r.Nodes[c.Id] = c;
                }
                else
                {
                    var doc = r.Node(item.Node.Id); if (doc == null) throw Err.NotFound();
                    if (item.Kind == Recycle_Bin_Type.RB_PAGE) doc.Pages.AddRange(item.Node.Pages); else doc.Elect = item.Node.Elect;
                }
                r.Recycle.Remove(item);
            }
        }
        public void PurgeByID(int id) { lock (Store.Sync) Db.R.Recycle.RemoveAll(x => x.Node.Id == id && Mine.Contains(x)); }
        public void PurgeAll() { lock (Store.Sync) foreach (var x in Mine) Db.R.Recycle.Remove(x); }
    }
    public class LFRecycleBin : ILFRecycleBin { }

    public class LFRecycleBinEntry : ILFObject
    {
        internal SRecycled I;
        public int ID { get { return I.Node.Id; } }
        public string Name { get { return I.Node.Name; } }
        public string Path { get { return I.Path; } }
        public DateTime Deleted { get { return I.Deleted; } }
        public string DeletedBy { get { return I.By; } }
        public Recycle_Bin_Type Type { get { return I.Kind; } }
        public string EntryGUID { get { return I.Node.Guid.ToString("B").ToUpperInvariant(); } }
        public void Purge() { lock (Store.Sync) Db.R.Recycle.Remove(I); }
    }

    public class LFRecycleBinListing : ILFObject
    {
        internal List<SRecycled> Rows;
        public int RowCount { get { return Rows.Count; } }
        public LFRecycleBinEntry get_RecycleBinEntry(int row) { return new LFRecycleBinEntry { Db = Db, I = Rows[row - 1] }; }
        public object get_DatumByColType(int row, Recycle_Bin_Column c)
        {
            var x = Rows[row - 1];
            switch (c)
            {
                case Recycle_Bin_Column.RCBCOL_ENTRY_NAME: return x.Node.Name;
                case Recycle_Bin_Column.RCBCOL_ENTRY_PATH: return x.Path;
                case Recycle_Bin_Column.RB_COL_TYPE_ENTRY_TYPE: return x.Node.Type;
                case Recycle_Bin_Column.RCBCOL_RECYCLE_TIME: return x.Deleted;
                case Recycle_Bin_Column.RCBCOL_RECYCLE_USER: return x.By;
                case Recycle_Bin_Column.RCBCOL_ENTRY_DATE: return x.Node.Created;
            }
            return DBNull.Value;
        }
    }
}
