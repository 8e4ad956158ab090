/*
 * Describes a field definition: type, width, default values, list items, constraint text, template
 * usage, date and time parts and display format. AssignedTemplate pairs a template ID and name
 * with a position.
 */
using System;

namespace WebAdminShared.DataObjects
{
    [Serializable]
    public class WebField
    {
        public int ID;
        public String Name;
        public String Description;

        public WebFieldType Type;
        /// <summary>
        /// WebFieldMergedField declares a string Width that hides this int Width.
        /// </summary>
        public int Width;

        public String DefaultValue;
        public String DisplayDefaultValue; // This is the default value for display.
        public bool IsMultiple;
        public bool IsRequired;
        public bool IsIndexed;
        public String Constraint;
        public String ConstraintError;
        public String[] ListItems;
        public bool AddBlank;

        public int AssignedTemplateCount;
        public int Position;
        public bool CanChange;

        /// <summary>
        /// Separate integer date and time parts, stored without range checks.
        /// </summary>
        public int Year;
        public int Month;
        public int Day;
        public int Hour;
        public int Minute;
        public int Second;

        public WebFieldFormat Format;
        public String FormatPattern;
        public String Currency;
        public String ShortDatePattern;
        public String LongTimePattern;
    }

    [Serializable]
    public class AssignedTemplate
    {
        public String ID;
        public String Name;
        public int Position;
    }
}
