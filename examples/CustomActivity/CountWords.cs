using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Workflow.ComponentModel;
using System.Xml;
using Obnevio.ComponentModel;
using Obnevio.Custom.Activities;
using Obnevio.Custom.Activities.Design;
using Obnevio.Serialization;
using Obnevio.Workflow.ComponentModel;

namespace CustomActivityExample
{
    /// <summary>
    /// The activity the workflow server runs: counts the words of a text, its tokens resolved,
    /// and sets the count in a token of the activity. The entry it is given (the starting entry,
    /// or one bound in the designer) is tracked and passed on to the activities after it.
    /// </summary>
    public class CountWordsActivity : CustomSingleEntryActivity
    {
        public static DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(CountWordsActivity));
        public static DependencyProperty IgnoreNumbersProperty = DependencyProperty.Register("IgnoreNumbers", typeof(bool), typeof(CountWordsActivity));
        public static DependencyProperty ResultTokenProperty = DependencyProperty.Register("ResultToken", typeof(string), typeof(CountWordsActivity));
        public static DependencyProperty CountedEntryProperty = DependencyProperty.Register("CountedEntry", typeof(EntryInformation82), typeof(CountWordsActivity));

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public bool IgnoreNumbers
        {
            get { return (bool)GetValue(IgnoreNumbersProperty); }
            set { SetValue(IgnoreNumbersProperty, value); }
        }

        public string ResultToken
        {
            get { return (string)GetValue(ResultTokenProperty); }
            set { SetValue(ResultTokenProperty, value); }
        }

        /// <summary>
        /// The entry the words were counted for, for the activities after this one.
        /// </summary>
        public EntryInformation82 CountedEntry
        {
            get { return (EntryInformation82)GetValue(CountedEntryProperty); }
            set { SetValue(CountedEntryProperty, value); }
        }

        /// <summary>
        /// The words of the text: runs of letters and digits; numbers left out if so asked.
        /// </summary>
        public static int CountWords(string text, bool ignoreNumbers)
        {
            int count = 0;
            foreach (Match word in Regex.Matches(text ?? string.Empty, @"[\w']+"))
            {
                if (!ignoreNumbers || !Regex.IsMatch(word.Value, @"^\d+$"))
                {
                    count++;
                }
            }
            return count;
        }

        protected override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            ObnevioEntryInfo entry = this.GetEntryInformation(executionContext);
            this.TrackEntry(entry);
            this.CountedEntry = (EntryInformation82)entry;
            string text = executionContext.ResolveTokensInText(this.Text);
            executionContext.SetToken(this.ResultToken, true, CountWords(text, this.IgnoreNumbers));
            return base.Execute(executionContext);
        }
    }

    /// <summary>
    /// The token the activity sets: its name is chosen in the designer.
    /// </summary>
    [Serializable]
    public class ResultTokenDefinition : TokenDefinitionBase
    {
        public ResultTokenDefinition(string name)
            : base(name, CustomTokenType.Integer | CustomTokenType.Count)
        {
        }

        /// <summary>
        /// The same token under another name.
        /// </summary>
        public ResultTokenDefinition Rename(string name)
        {
            return new ResultTokenDefinition(name) { TokenId = this.TokenId };
        }
    }

    /// <summary>
    /// The activity in the designer: its toolbox entry, properties, edit controls, validation,
    /// tokens, file XML and the code it is published as. Its single-entry base gives it the
    /// connection profile and the entry (the starting entry or one bound in the binding dialog),
    /// with their edit controls, validation, file XML and publishing.
    /// </summary>
    [ActivityType(typeof(CountWordsActivity))]
    [Category("Text")]
    [DisplayName("Count Words")]
    [Description("Counts the words of a text and sets the count in a token.")]
    [ActivityImage(StockActivityImage.Data)]
    [ActivityKeywords("word", "count")]
    public class CountWordsActivityProxy : CustomSingleEntryActivityProxy
    {
        public const string TextPropertyName = "Text";
        public const string IgnoreNumbersPropertyName = "IgnoreNumbers";
        public const string ResultTokenPropertyName = "ResultToken";

        private string text = string.Empty;
        private bool ignoreNumbers;
        private ResultTokenDefinition resultToken = new ResultTokenDefinition("Words");

        [Sortable(10)]
        [DisplayName("Text")]
        [Description("The text to count the words of; it may hold tokens.")]
        [Textbox(true, CustomTokenType.DefaultExcludedFromMenus, 3, 1000)]
        public string Text
        {
            get { return this.text; }
            set { this.Change(TextPropertyName, ref this.text, value ?? string.Empty); }
        }

        [Sortable(20)]
        [DisplayName("Ignore numbers")]
        [Checkbox("Do not count numbers")]
        public bool IgnoreNumbers
        {
            get { return this.ignoreNumbers; }
            set { this.Change(IgnoreNumbersPropertyName, ref this.ignoreNumbers, value); }
        }

        [Sortable(30)]
        [DisplayName("Result token")]
        [Description("The name of the token that holds the count.")]
        [CustomEditControl(typeof(TokenNameEditControl))]
        public ResultTokenDefinition ResultToken
        {
            get { return this.resultToken; }
            set { this.Change(ResultTokenPropertyName, ref this.resultToken, value); }
        }

        /// <summary>
        /// The entry the words were counted for: the activities after this one can bind their
        /// entry to it.
        /// </summary>
        [Browsable(false)]
        [AdvertiseBinding(true)]
        [DisplayName("Counted entry")]
        public EntryInformation82 CountedEntry
        {
            get { return null; }
        }

        public override ReadOnlyCollection<string> GetPropertyNames()
        {
            List<string> names = new List<string>(base.GetPropertyNames());
            names.AddRange(new[] { TextPropertyName, IgnoreNumbersPropertyName, ResultTokenPropertyName });
            return names.AsReadOnly();
        }

        public override object GetProperty(string propertyName)
        {
            switch (propertyName)
            {
                case TextPropertyName: return this.Text;
                case IgnoreNumbersPropertyName: return this.IgnoreNumbers;
                case ResultTokenPropertyName: return this.ResultToken;
            }
            return base.GetProperty(propertyName);
        }

        public override bool SetProperty(string propertyName, object value)
        {
            switch (propertyName)
            {
                case TextPropertyName: this.Text = (string)value; return true;
                case IgnoreNumbersPropertyName: this.IgnoreNumbers = (bool)value; return true;
                case ResultTokenPropertyName: this.ResultToken = (ResultTokenDefinition)value; return true;
            }
            return base.SetProperty(propertyName, value);
        }

        public override void Publish(IWorkflowProxyPublisher publisher)
        {
            base.Publish(publisher);
            publisher.AssignToProperty(this, TextPropertyName, this.Text);
            publisher.AssignToProperty(this, IgnoreNumbersPropertyName, this.IgnoreNumbers);
            publisher.AssignToProperty(this, ResultTokenPropertyName, this.ResultToken.Name);
        }

        protected override void ReadProperties(XmlReader reader)
        {
            base.ReadProperties(reader);
            this.text = reader.ReadElementString(TextPropertyName);
            reader.MoveToContent();
            this.ignoreNumbers = reader.ReadElementContentAsBoolean(false);
            reader.MoveToContent();
            Guid id = reader.GetAttributeAsGuid("Id", Guid.NewGuid());
            this.resultToken = new ResultTokenDefinition(reader.ReadElementString(ResultTokenPropertyName)) { TokenId = id };
        }

        protected override void WriteProperties(XmlWriter writer)
        {
            base.WriteProperties(writer);
            writer.WriteElementString(TextPropertyName, this.Text);
            writer.WriteElementString(IgnoreNumbersPropertyName, this.IgnoreNumbers);
            writer.WriteStartElement(ResultTokenPropertyName);
            writer.WriteAttributeString("Id", this.ResultToken.TokenId);
            writer.WriteString(this.ResultToken.Name);
            writer.WriteEndElement();
        }

        protected override void ValidateProperty(string propertyName, IValidationErrorCollection collection)
        {
            base.ValidateProperty(propertyName, collection);
            if (propertyName == TextPropertyName && this.Text.Trim().Length == 0)
            {
                collection.AddError("Enter the text to count the words of.");
            }
            if (propertyName == ResultTokenPropertyName && string.IsNullOrWhiteSpace(this.ResultToken.Name))
            {
                collection.AddError("Name the token that holds the count.");
            }
        }

        /// <summary>
        /// The token the activity offers to the activities after it.
        /// </summary>
        protected override IEnumerable<CustomActivityToken> GetActivityTokens(CultureInfo culture)
        {
            return new[] { new CustomActivityToken(this.SafeName, this.ResultToken.Name, typeof(int), this.ResultToken.TokenType) };
        }

        /// <summary>
        /// A new name for the result token renames it where other activities use it.
        /// </summary>
        protected override IEnumerable<CustomRenamedToken> GetRenamedTokens(string propertyName, object oldValue, object newValue)
        {
            if (propertyName != ResultTokenPropertyName)
            {
                return null;
            }
            return this.DiscoverRenamedTokens(new[] { (TokenDefinitionBase)oldValue }, new[] { (TokenDefinitionBase)newValue });
        }

        /// <summary>
        /// Renames the tokens of another activity in the text.
        /// </summary>
        protected override void OnTokenRenamed(string oldName, string newName, object source, string part, object data)
        {
            string renamed;
            if (this.TryUpdateNameOfTokens(this.Text, oldName, newName, part, data, out renamed))
            {
                this.Text = renamed;
            }
        }

        private void Change<T>(string propertyName, ref T field, T value)
        {
            if (!EqualityComparer<T>.Default.Equals(field, value))
            {
                T oldValue = field;
                field = value;
                this.OnPropertyChanged(propertyName, oldValue, value);
            }
        }
    }
}
