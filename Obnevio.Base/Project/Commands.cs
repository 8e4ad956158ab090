namespace Obnevio.Project
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using Obnevio.UI;

    /// <summary>
    /// A command of the program, shown by menus and toolbars and given by the user.
    /// </summary>
    public class Command
    {
        private string displayName;
        private bool enabled = true;

        public Command(string id, string displayName)
        {
            this.ID = id;
            this.displayName = displayName;
        }

        /// <summary>
        /// Occurs when the command is given.
        /// </summary>
        public event EventHandler Executed;

        /// <summary>
        /// Occurs when the text or state of the command changed, for what shows it.
        /// </summary>
        public event EventHandler Changed;

        public string ID { get; private set; }

        public string DisplayName
        {
            get { return displayName; }
            set
            {
                displayName = value;
                OnChanged();
            }
        }

        public bool Enabled
        {
            get { return enabled; }
            set
            {
                enabled = value;
                OnChanged();
            }
        }

        public Image Image { get; set; }

        /// <summary>
        /// Gives the command.
        /// </summary>
        public void Execute()
        {
            if (enabled && Executed != null)
            {
                Executed(this, EventArgs.Empty);
            }
        }

        protected void OnChanged()
        {
            if (Changed != null)
            {
                Changed(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// A command given with one of its choices.
    /// </summary>
    public class CommandChoice : Command
    {
        private readonly List<object> choices = new List<object>();
        private int selectedIndex = -1;

        public CommandChoice(string id, string displayName)
            : base(id, displayName)
        {
        }

        public IList<object> Choices
        {
            get { return choices; }
        }

        /// <summary>
        /// Gets or sets the choice given; setting it gives the command.
        /// </summary>
        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                if (selectedIndex != value)
                {
                    selectedIndex = value;
                    Execute();
                }
            }
        }

        public object SelectedChoice
        {
            get { return selectedIndex >= 0 && selectedIndex < choices.Count ? choices[selectedIndex] : null; }
        }
    }

    /// <summary>
    /// The program's commands, by their ids.
    /// </summary>
    public class CommandManager
    {
        private readonly Dictionary<string, Command> commands = new Dictionary<string, Command>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// The command with the id; null when there is none.
        /// </summary>
        public Command this[string id]
        {
            get
            {
                Command command;
                commands.TryGetValue(id, out command);
                return command;
            }
        }

        public void Add(Command command)
        {
            commands[command.ID] = command;
        }
    }

    /// <summary>
    /// The toolbars of the program's main window, by their ids.
    /// </summary>
    public class ToolbarSystem
    {
        private readonly Dictionary<string, LfToolbar> toolbars = new Dictionary<string, LfToolbar>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// The toolbar with the id, made empty when first asked for.
        /// </summary>
        public LfToolbar GetFrameToolbar(string id)
        {
            LfToolbar toolbar;
            if (!toolbars.TryGetValue(id, out toolbar))
            {
                toolbar = new LfToolbar();
                toolbar.Name = id;
                toolbars.Add(id, toolbar);
            }
            return toolbar;
        }
    }
}

namespace Obnevio.UI
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using Obnevio.Project;

    /// <summary>
    /// A toolbar of commands: a button for a command, a drop-down for a command with choices.
    /// </summary>
    public class LfToolbar : ToolStrip
    {
        private readonly LfToolbarItems items;

        public LfToolbar()
        {
            items = new LfToolbarItems(this);
        }

        /// <summary>
        /// The toolbar's items, also by the commands they show.
        /// </summary>
        public new LfToolbarItems Items
        {
            get { return items; }
        }

        /// <summary>
        /// The items of an <see cref="LfToolbar"/>.
        /// </summary>
        public class LfToolbarItems
        {
            private readonly LfToolbar toolbar;
            private readonly Dictionary<Command, ToolStripItem> byCommand = new Dictionary<Command, ToolStripItem>();

            internal LfToolbarItems(LfToolbar toolbar)
            {
                this.toolbar = toolbar;
            }

            public int Count
            {
                get { return toolbar.BaseItems.Count; }
            }

            public ToolStripItem this[int index]
            {
                get { return toolbar.BaseItems[index]; }
            }

            /// <summary>
            /// The item that shows the command; null when it is not on the toolbar.
            /// </summary>
            public ToolStripItem this[Command command]
            {
                get
                {
                    ToolStripItem item;
                    byCommand.TryGetValue(command, out item);
                    return item;
                }
            }

            /// <summary>
            /// Adds an item that shows and gives the command.
            /// </summary>
            public ToolStripItem Add(Command command)
            {
                ToolStripItem item;
                CommandChoice choice = command as CommandChoice;
                if (choice != null)
                {
                    item = new LfToolbarComboBoxItem(choice);
                }
                else
                {
                    ToolStripButton button = new ToolStripButton(command.DisplayName, command.Image, delegate { command.Execute(); });
                    button.DisplayStyle = command.Image != null ? ToolStripItemDisplayStyle.Image : ToolStripItemDisplayStyle.Text;
                    button.ToolTipText = command.DisplayName;
                    button.Enabled = command.Enabled;
                    command.Changed += delegate
                    {
                        button.Text = button.ToolTipText = command.DisplayName;
                        button.Enabled = command.Enabled;
                    };
                    item = button;
                }
                item.Name = command.ID;
                byCommand[command] = item;
                toolbar.BaseItems.Add(item);
                return item;
            }

            public void Add(ToolStripItem item)
            {
                toolbar.BaseItems.Add(item);
            }
        }

        private ToolStripItemCollection BaseItems
        {
            get { return base.Items; }
        }
    }

    /// <summary>
    /// A toolbar drop-down that lists the choices of a command and gives it with the one picked.
    /// </summary>
    public class LfToolbarComboBoxItem : ToolStripComboBox
    {
        private readonly CommandChoice command;
        private bool refreshing;

        public LfToolbarComboBoxItem(CommandChoice command)
        {
            this.command = command;
            DropDownStyle = ComboBoxStyle.DropDownList;
            ToolTipText = command.DisplayName;
            foreach (object choice in command.Choices)
            {
                Items.Add(choice);
            }
            SelectedIndex = command.SelectedIndex < Items.Count ? command.SelectedIndex : -1;
        }

        public CommandChoice Command
        {
            get { return command; }
        }

        /// <summary>
        /// Shows the choice at the index again, after its text changed.
        /// </summary>
        public void RefreshItem(int index)
        {
            if (index < 0 || index >= command.Choices.Count)
            {
                return;
            }
            refreshing = true;
            try
            {
                int selected = SelectedIndex;
                if (index < Items.Count)
                {
                    Items[index] = command.Choices[index];
                }
                else
                {
                    Items.Add(command.Choices[index]);
                }
                SelectedIndex = selected;
            }
            finally
            {
                refreshing = false;
            }
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            if (!refreshing)
            {
                command.SelectedIndex = SelectedIndex;
            }
        }
    }
}
