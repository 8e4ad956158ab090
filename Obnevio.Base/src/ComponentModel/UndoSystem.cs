namespace Obnevio.ComponentModel
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;

    /// <summary>
    /// Undoes one recorded action: receives the data recorded with it.
    /// </summary>
    public delegate void UndoHandler<TData>(TData data);

    /// <summary>
    /// An undo history, without the kind of its operations.
    /// </summary>
    public interface IUndo
    {
        bool IsDoingUndoRedo { get; }

        /// <summary>
        /// The most transactions kept for undo; -1 keeps all.
        /// </summary>
        int MaximumTransactionCount { get; set; }

        void BeginTransaction();

        void EndTransaction(string description);

        void CancelTransaction();

        bool CanUndo();

        bool CanRedo();

        void Undo();

        void Redo();

        /// <summary>
        /// True while the history stands where it started (or was last reset).
        /// </summary>
        bool InOriginalState();
    }

    /// <summary>
    /// An undo history of operations of kind T.
    /// </summary>
    public interface IUndo<T> : IUndo
    {
        void Add<TData>(T operation, TData data);

        void Register<TData>(T operation, UndoHandler<TData> handler);

        void Unregister<TData>(T operation, UndoHandler<TData> handler);
    }

    /// <summary>
    /// Lists the descriptions of the transactions that can be undone and redone, next first.
    /// </summary>
    public interface IMultiUndo
    {
        IList<string> UndoTransactions { get; }

        IList<string> RedoTransactions { get; }
    }

    /// <summary>
    /// One recorded action: its operation and the data its handler undoes it with.
    /// </summary>
    public interface IUndoAction<T>
    {
        T Operation { get; }

        object Data { get; }
    }

    /// <summary>
    /// Actions undone and redone together.
    /// </summary>
    public interface IUndoTransaction<T>
    {
        string Description { get; }

        IEnumerable<IUndoAction<T>> Actions { get; }
    }

    /// <summary>
    /// An undo and redo history. Changes are recorded as actions (an operation with its data),
    /// grouped into transactions; transactions nest, and the outermost one is what a single undo
    /// reverses. Undo runs the handler registered for each action of the last transaction, last
    /// action first; the actions the handlers record meanwhile form the transaction that redo
    /// runs in the same way, and so on.
    /// </summary>
    public class UndoSystem<T> : IUndo<T>, IMultiUndo
    {
        private readonly bool requireTransaction;
        private readonly Dictionary<T, Registration> handlers = new Dictionary<T, Registration>();
        private readonly List<Transaction> undoTransactions = new List<Transaction>();
        private readonly List<Transaction> redoTransactions = new List<Transaction>();
        private readonly Stack<int> openLevels = new Stack<int>();
        private Transaction current;
        private int maximumTransactionCount = -1;
        private int nextKey = 1;
        private int originalKey;
        private bool originalLost;

        /// <param name="requireTransaction">True: an action added outside a transaction is not
        /// recorded. False: it is recorded as a transaction of its own.</param>
        public UndoSystem(bool requireTransaction)
        {
            this.requireTransaction = requireTransaction;
        }

        /// <summary>
        /// Raised before an action is recorded; a handler may cancel it.
        /// </summary>
        public event EventHandler<BeforeAddingUndoActionArgs<T>> BeforeAddingUndoAction;

        /// <summary>
        /// Raised after each action is undone or redone.
        /// </summary>
        public event EventHandler<AfterPerformingUndoActionArgs<T>> AfterPerformingUndoAction;

        /// <summary>
        /// Raised after a whole transaction is undone or redone, with its description.
        /// </summary>
        public event EventHandler<EventArgs<string>> AfterPerformingUndoTransaction;

        /// <summary>
        /// Raised when the transactions that can be undone or redone change.
        /// </summary>
        public event EventHandler ContentsChanged;

        /// <summary>
        /// Raised by Reset.
        /// </summary>
        public event EventHandler StateWasReset;

        public bool IsDoingUndoRedo { get; private set; }

        public int MaximumTransactionCount
        {
            get
            {
                return this.maximumTransactionCount;
            }
            set
            {
                this.maximumTransactionCount = value;
                if (this.Trim())
                {
                    this.OnContentsChanged();
                }
            }
        }

        public bool HasUndoTransactions
        {
            get { return this.undoTransactions.Count > 0; }
        }

        public bool HasRedoTransactions
        {
            get { return this.redoTransactions.Count > 0; }
        }

        /// <summary>
        /// The transaction being recorded (or being built by an undo or redo), or null.
        /// </summary>
        public IUndoTransaction<T> CurrentTransaction
        {
            get { return this.current; }
        }

        public IList<string> UndoTransactions
        {
            get { return this.undoTransactions.Select(t => t.Description).ToList().AsReadOnly(); }
        }

        public IList<string> RedoTransactions
        {
            get { return this.redoTransactions.Select(t => t.Description).ToList().AsReadOnly(); }
        }

        #region Handlers

        public void Register<TData>(T operation, UndoHandler<TData> handler)
        {
            this.handlers[operation] = new Registration(handler, data => handler((TData)data));
        }

        public void Unregister<TData>(T operation, UndoHandler<TData> handler)
        {
            Registration registration;
            if (this.handlers.TryGetValue(operation, out registration) && Equals(registration.Handler, handler))
            {
                this.handlers.Remove(operation);
            }
        }

        public void Unregister(T operation)
        {
            this.handlers.Remove(operation);
        }

        #endregion

        #region Recording

        public void BeginTransaction()
        {
            if (this.IsDoingUndoRedo)
            {
                return;
            }
            if (this.current == null)
            {
                this.current = new Transaction(this.nextKey++);
            }
            this.openLevels.Push(this.current.ActionList.Count);
        }

        /// <summary>
        /// Closes the innermost transaction; closing the outermost one records it (if it holds
        /// any action) under the description, and clears what could be redone.
        /// </summary>
        public void EndTransaction(string description)
        {
            if (this.IsDoingUndoRedo)
            {
                return;
            }
            if (this.openLevels.Count == 0)
            {
                throw new InvalidOperationException("No undo transaction is open.");
            }
            this.openLevels.Pop();
            if (this.openLevels.Count == 0)
            {
                Transaction transaction = this.current;
                this.current = null;
                transaction.Description = description;
                if (transaction.ActionList.Count > 0)
                {
                    this.Record(transaction);
                }
            }
        }

        /// <summary>
        /// Closes the innermost transaction and forgets the actions added since it began.
        /// </summary>
        public void CancelTransaction()
        {
            if (this.IsDoingUndoRedo || this.openLevels.Count == 0)
            {
                return;
            }
            int start = this.openLevels.Pop();
            this.current.ActionList.RemoveRange(start, this.current.ActionList.Count - start);
            if (this.openLevels.Count == 0)
            {
                this.current = null;
            }
        }

        public void Add<TData>(T operation, TData data)
        {
            bool ownTransaction = this.current == null;
            if (ownTransaction && this.requireTransaction)
            {
                return;
            }
            if (this.BeforeAddingUndoAction != null)
            {
                BeforeAddingUndoActionArgs<T> args = new BeforeAddingUndoActionArgs<T>(operation, data);
                this.BeforeAddingUndoAction(this, args);
                if (args.Cancel)
                {
                    return;
                }
            }
            UndoAction action = new UndoAction(operation, data);
            if (ownTransaction)
            {
                Transaction transaction = new Transaction(this.nextKey++);
                transaction.Description = string.Empty;
                transaction.ActionList.Add(action);
                this.Record(transaction);
            }
            else
            {
                this.current.ActionList.Add(action);
            }
        }

        #endregion

        #region Undo and redo

        public bool CanUndo()
        {
            return this.HasUndoTransactions && this.current == null;
        }

        public bool CanRedo()
        {
            return this.HasRedoTransactions && this.current == null;
        }

        public void Undo()
        {
            if (this.CanUndo())
            {
                this.Perform(this.undoTransactions, this.redoTransactions);
            }
        }

        public void Redo()
        {
            if (this.CanRedo())
            {
                this.Perform(this.redoTransactions, this.undoTransactions);
            }
        }

        /// <summary>
        /// True while the history stands where it started: the same transaction is the next to
        /// undo as then (so undoing and redoing back to that point counts too).
        /// </summary>
        public bool InOriginalState()
        {
            return !this.originalLost && this.TopKey() == this.originalKey;
        }

        /// <summary>
        /// The present becomes the original state (the saved point) and the history is kept.
        /// </summary>
        public void SetOriginalState()
        {
            this.originalKey = this.TopKey();
            this.originalLost = false;
            if (this.StateWasReset != null)
            {
                this.StateWasReset(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Forgets the whole history; the present becomes the original state.
        /// </summary>
        public void Reset()
        {
            this.undoTransactions.Clear();
            this.redoTransactions.Clear();
            this.openLevels.Clear();
            this.current = null;
            this.originalKey = 0;
            this.originalLost = false;
            if (this.StateWasReset != null)
            {
                this.StateWasReset(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Every action that can be undone or redone.
        /// </summary>
        public IEnumerable<IUndoAction<T>> GetAllUndoRedoActions()
        {
            return this.undoTransactions.Concat(this.redoTransactions).SelectMany(t => t.ActionList).Cast<IUndoAction<T>>().ToList();
        }

        /// <summary>
        /// Runs the next transaction of one list; what its handlers record goes on top of the
        /// other list, under the same description.
        /// </summary>
        private void Perform(List<Transaction> from, List<Transaction> to)
        {
            Transaction transaction = from[0];
            foreach (UndoAction action in transaction.ActionList)
            {
                if (!this.handlers.ContainsKey(action.Operation))
                {
                    throw new InvalidOperationException(string.Format("No undo handler is registered for {0}.", action.Operation));
                }
            }

            from.RemoveAt(0);
            Transaction reverse = new Transaction(transaction.Key);
            reverse.Description = transaction.Description;
            this.current = reverse;
            this.IsDoingUndoRedo = true;
            try
            {
                for (int i = transaction.ActionList.Count - 1; i >= 0; i--)
                {
                    UndoAction action = transaction.ActionList[i];
                    this.handlers[action.Operation].Invoke(action.Data);
                    if (this.AfterPerformingUndoAction != null)
                    {
                        this.AfterPerformingUndoAction(this, new AfterPerformingUndoActionArgs<T>(action.Operation, action.Data));
                    }
                }
            }
            finally
            {
                this.IsDoingUndoRedo = false;
                this.current = null;
                to.Insert(0, reverse);
                this.Trim();
            }
            if (this.AfterPerformingUndoTransaction != null)
            {
                this.AfterPerformingUndoTransaction(this, new EventArgs<string>(transaction.Description));
            }
            this.OnContentsChanged();
        }

        #endregion

        #region Implementation

        private void Record(Transaction transaction)
        {
            this.redoTransactions.Clear();
            this.undoTransactions.Insert(0, transaction);
            this.Trim();
            this.OnContentsChanged();
        }

        /// <summary>
        /// Drops the oldest undo transactions beyond the maximum; true when any was dropped.
        /// </summary>
        private bool Trim()
        {
            bool trimmed = false;
            while (this.maximumTransactionCount >= 0 && this.undoTransactions.Count > this.maximumTransactionCount)
            {
                // The state before the dropped transaction can no longer be reached.
                Transaction dropped = this.undoTransactions[this.undoTransactions.Count - 1];
                this.undoTransactions.RemoveAt(this.undoTransactions.Count - 1);
                this.originalLost |= this.originalKey == 0 || this.originalKey == dropped.Key;
                trimmed = true;
            }
            return trimmed;
        }

        private int TopKey()
        {
            return this.undoTransactions.Count > 0 ? this.undoTransactions[0].Key : 0;
        }

        private void OnContentsChanged()
        {
            if (this.ContentsChanged != null)
            {
                this.ContentsChanged(this, EventArgs.Empty);
            }
        }

        #endregion

        #region Nested types

        public class BeforeAddingUndoActionArgs<TOperation> : CancelEventArgs
        {
            public BeforeAddingUndoActionArgs(TOperation operation, object data)
            {
                this.Operation = operation;
                this.Data = data;
            }

            public TOperation Operation { get; private set; }

            public object Data { get; private set; }
        }

        public class AfterPerformingUndoActionArgs<TOperation> : EventArgs
        {
            public AfterPerformingUndoActionArgs(TOperation operation, object data)
            {
                this.Operation = operation;
                this.Data = data;
            }

            public TOperation Operation { get; private set; }

            public object Data { get; private set; }
        }

        private sealed class UndoAction : IUndoAction<T>
        {
            public UndoAction(T operation, object data)
            {
                this.Operation = operation;
                this.Data = data;
            }

            public T Operation { get; private set; }

            public object Data { get; private set; }
        }

        /// <summary>
        /// Recorded actions. The key names the state the transaction leads to, and passes from
        /// a transaction to the one that reverses it and back.
        /// </summary>
        private sealed class Transaction : IUndoTransaction<T>
        {
            public Transaction(int key)
            {
                this.Key = key;
                this.ActionList = new List<UndoAction>();
            }

            public int Key { get; private set; }

            public string Description { get; set; }

            public List<UndoAction> ActionList { get; private set; }

            public IEnumerable<IUndoAction<T>> Actions
            {
                get { return this.ActionList.Cast<IUndoAction<T>>(); }
            }
        }

        private sealed class Registration
        {
            public Registration(Delegate handler, Action<object> invoke)
            {
                this.Handler = handler;
                this.Invoke = invoke;
            }

            public Delegate Handler { get; private set; }

            public Action<object> Invoke { get; private set; }
        }

        #endregion
    }
}
