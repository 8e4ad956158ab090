using System;
using System.Collections.Generic;
using System.Linq;
using Obnevio.ComponentModel;
using Xunit;

namespace Workflow.Tests.Base
{
    public class UndoSystemTests
    {
        private enum Operation
        {
            Added,
            Removed,
        }

        /// <summary>
        /// A list edited through an undo history: each change records the action that reverses it.
        /// </summary>
        private sealed class Model
        {
            public readonly List<string> Items = new List<string>();
            public readonly UndoSystem<Operation> Undo;

            public Model(bool requireTransaction)
            {
                this.Undo = new UndoSystem<Operation>(requireTransaction);
                this.Undo.Register<string>(Operation.Added, this.Remove);
                this.Undo.Register<string>(Operation.Removed, this.Add);
            }

            public void Add(string item)
            {
                this.Items.Add(item);
                this.Undo.Add(Operation.Added, item);
            }

            public void Remove(string item)
            {
                this.Items.Remove(item);
                this.Undo.Add(Operation.Removed, item);
            }
        }

        [Fact]
        public void UndoAndRedoReplayTransactions()
        {
            Model model = new Model(true);
            // With transactions required, changes made outside one are not recorded, so the list
            // is cleared by hand.
            model.Add("ignored outside a transaction");
            model.Items.Clear();
            Assert.False(model.Undo.CanUndo());

            model.Undo.BeginTransaction();
            model.Add("a");
            model.Add("b");
            model.Undo.EndTransaction("add a and b");
            model.Undo.BeginTransaction();
            model.Add("c");
            // A transaction that is still open can't be undone.
            Assert.False(model.Undo.CanUndo());
            model.Undo.EndTransaction("add c");
            // Undo transactions are listed newest first.
            Assert.Equal(new[] { "add c", "add a and b" }, model.Undo.UndoTransactions);
            Assert.False(model.Undo.InOriginalState());

            model.Undo.Undo();
            model.Undo.Undo();
            Assert.Empty(model.Items);
            Assert.True(model.Undo.InOriginalState());
            Assert.Equal(new[] { "add a and b", "add c" }, model.Undo.RedoTransactions);
            // This lists the action data of both histories: b and a of the first transaction, in
            // reverse of how they were added, then c.
            Assert.Equal(new object[] { "b", "a", "c" }, model.Undo.GetAllUndoRedoActions().Select(a => a.Data));

            model.Undo.Redo();
            Assert.Equal(new[] { "a", "b" }, model.Items);
            model.Undo.Undo();
            Assert.True(model.Undo.InOriginalState());
            model.Undo.Redo();
            model.Undo.Redo();
            Assert.Equal(new[] { "a", "b", "c" }, model.Items);
            Assert.False(model.Undo.CanRedo());

            // Starting a new transaction after an undo drops the redo history, so "c" can't come
            // back.
            model.Undo.Undo();
            model.Undo.BeginTransaction();
            model.Add("d");
            model.Undo.EndTransaction("add d");
            Assert.False(model.Undo.HasRedoTransactions);
            Assert.Equal(new[] { "a", "b", "d" }, model.Items);
        }

        [Fact]
        public void NestedCancelledAndLimitedTransactions()
        {
            Model model = new Model(false);
            // Without required transactions, each change on its own becomes a transaction with an
            // empty description.
            model.Add("own transaction");
            Assert.Equal(new[] { string.Empty }, model.Undo.UndoTransactions);

            model.Undo.BeginTransaction();
            model.Add("kept");
            model.Undo.BeginTransaction();
            model.Add("cancelled");
            // A cancelled inner transaction leaves history, but its change stays in the list, so
            // "cancelled" outlives the undo below.
            model.Undo.CancelTransaction();
            model.Undo.BeginTransaction();
            model.Add("inner");
            model.Undo.EndTransaction("inner description");
            // Inner transactions fold into the outer one; only the outer description is kept.
            model.Undo.EndTransaction("outer");
            Assert.Equal("outer", model.Undo.UndoTransactions[0]);
            model.Undo.Undo();
            Assert.Equal(new[] { "own transaction", "cancelled" }, model.Items);

            // A cancelled action still changes the list but is not recorded.
            model.Undo.BeforeAddingUndoAction += (sender, e) => e.Cancel = (string)e.Data == "secret";
            model.Add("secret");
            Assert.Single(model.Undo.UndoTransactions);
            Assert.True(model.Undo.CanRedo());
            model.Add("y");
            Assert.Equal(2, model.Undo.UndoTransactions.Count);

            // Lowering the maximum drops the older transactions, so after one undo the original
            // state can't be reached; Reset makes the current state the original.
            model.Undo.MaximumTransactionCount = 1;
            Assert.Single(model.Undo.UndoTransactions);
            model.Undo.Undo();
            Assert.False(model.Undo.CanUndo());
            Assert.False(model.Undo.InOriginalState());
            model.Undo.Reset();
            Assert.True(model.Undo.InOriginalState());

            model.Add("x");
            // With no handler for Added, Undo throws and the action stays on the undo stack.
            model.Undo.Unregister(Operation.Added);
            Assert.Throws<InvalidOperationException>(() => model.Undo.Undo());
            Assert.True(model.Undo.CanUndo());
            Assert.Throws<InvalidOperationException>(() => model.Undo.EndTransaction("none open"));
        }
    }
}
