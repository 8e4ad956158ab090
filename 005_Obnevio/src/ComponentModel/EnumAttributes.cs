namespace Obnevio.ComponentModel
{
    using System;

    /// <summary>
    /// Whether the designer's enum controls offer a value; a hidden value stays valid in code.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, Inherited = false)]
    public class DesignTimeVisibleExAttribute : Attribute
    {
        public DesignTimeVisibleExAttribute(bool visible)
        {
            this.Visible = visible;
        }

        public bool Visible { get; private set; }
    }

    /// <summary>
    /// A warning the enum controls show beside a value while it is chosen.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, Inherited = false)]
    public class WarningLinkAttribute : Attribute
    {
        public WarningLinkAttribute(string warningText)
        {
            this.WarningText = warningText;
        }

        public string WarningText { get; private set; }
    }

    /// <summary>
    /// An enum value with the data its last choice needs (the value of the enum control's own editor).
    /// </summary>
    public interface IEnumWithData
    {
        object EnumValue { get; }

        object EnumData { get; }
    }

    /// <summary>
    /// An enum value and its data, as the enum control with an editor returns them.
    /// </summary>
    [Serializable]
    public class EnumWithData<TEnum, TData> : IEnumWithData where TEnum : struct
    {
        public EnumWithData(TEnum enumValue, TData enumData)
        {
            this.EnumValue = enumValue;
            this.EnumData = enumData;
        }

        public TEnum EnumValue { get; private set; }

        public TData EnumData { get; private set; }

        object IEnumWithData.EnumValue
        {
            get { return this.EnumValue; }
        }

        object IEnumWithData.EnumData
        {
            get { return this.EnumData; }
        }
    }
}
