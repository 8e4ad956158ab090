using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace WebAdmin.FSE
{
    [GeneratedCode("wsdl", "4.0.30319.17929")]
    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.datacontract.org/2004/07/System")]
    public class DateTimeOffset
    {
        private System.DateTime dateTimeField;
        private short offsetMinutesField;

        public System.DateTime DateTime
        {
            get
            {
                return dateTimeField;
            }
            set
            {
                dateTimeField = value;
            }
        }

        public short OffsetMinutes
        {
            get
            {
                return offsetMinutesField;
            }
            set
            {
                offsetMinutesField = value;
            }
        }
    }
}
