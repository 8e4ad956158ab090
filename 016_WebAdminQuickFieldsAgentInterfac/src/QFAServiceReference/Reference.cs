namespace WebAdminQuickFieldsAgentInterface.QFAServiceReference {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="StartableTrigger", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Componen" +
        "tModel")]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(WebAdminQuickFieldsAgentInterface.QFAServiceReference.MonthlyTrigger))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(WebAdminQuickFieldsAgentInterface.QFAServiceReference.DailyTrigger))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(WebAdminQuickFieldsAgentInterface.QFAServiceReference.RunOnceTrigger))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(WebAdminQuickFieldsAgentInterface.QFAServiceReference.WeeklyTrigger))]
    public class StartableTrigger : Trigger {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int startHourField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int startMinuteField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int startHour {
            get {
                return this.startHourField;
            }
            set {
                if ((this.startHourField.Equals(value) != true)) {
                    this.startHourField = value;
                    this.RaisePropertyChanged("startHour");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int startMinute {
            get {
                return this.startMinuteField;
            }
            set {
                if ((this.startMinuteField.Equals(value) != true)) {
                    this.startMinuteField = value;
                    this.RaisePropertyChanged("startMinute");
                }
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DailyTrigger", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Componen" +
        "tModel")]
    [System.SerializableAttribute()]
    public class DailyTrigger : WebAdminQuickFieldsAgentInterface.QFAServiceReference.StartableTrigger {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int daysIntervalField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int daysInterval {
            get {
                return this.daysIntervalField;
            }
            set {
                if ((this.daysIntervalField.Equals(value) != true)) {
                    this.daysIntervalField = value;
                    this.RaisePropertyChanged("daysInterval");
                }
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="RunOnceTrigger", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Componen" +
        "tModel")]
    [System.SerializableAttribute()]
    public class RunOnceTrigger : WebAdminQuickFieldsAgentInterface.QFAServiceReference.StartableTrigger {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="WeeklyTrigger", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Componen" +
        "tModel")]
    [System.SerializableAttribute()]
    public class WeeklyTrigger : WebAdminQuickFieldsAgentInterface.QFAServiceReference.StartableTrigger {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private WebAdminQuickFieldsAgentInterface.QFAServiceReference.DaysOfTheWeek daysOfWeekField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool isWeekdaysField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int weeklyIntervalField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public WebAdminQuickFieldsAgentInterface.QFAServiceReference.DaysOfTheWeek daysOfWeek {
            get {
                return this.daysOfWeekField;
            }
            set {
                if ((this.daysOfWeekField.Equals(value) != true)) {
                    this.daysOfWeekField = value;
                    this.RaisePropertyChanged("daysOfWeek");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool isWeekdays {
            get {
                return this.isWeekdaysField;
            }
            set {
                if ((this.isWeekdaysField.Equals(value) != true)) {
                    this.isWeekdaysField = value;
                    this.RaisePropertyChanged("isWeekdays");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int weeklyInterval {
            get {
                return this.weeklyIntervalField;
            }
            set {
                if ((this.weeklyIntervalField.Equals(value) != true)) {
                    this.weeklyIntervalField = value;
                    this.RaisePropertyChanged("weeklyInterval");
                }
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="MonthlyTrigger", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Componen" +
        "tModel")]
    [System.SerializableAttribute()]
    public class MonthlyTrigger : WebAdminQuickFieldsAgentInterface.QFAServiceReference.StartableTrigger {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int dayOfMonthField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private WebAdminQuickFieldsAgentInterface.QFAServiceReference.DaysOfTheWeek dayOfWeekField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private WebAdminQuickFieldsAgentInterface.QFAServiceReference.MonthsOfTheYear monthsOfTheYearField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private WebAdminQuickFieldsAgentInterface.QFAServiceReference.WhichWeek whichWeekField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int dayOfMonth {
            get {
                return this.dayOfMonthField;
            }
            set {
                if ((this.dayOfMonthField.Equals(value) != true)) {
                    this.dayOfMonthField = value;
                    this.RaisePropertyChanged("dayOfMonth");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public WebAdminQuickFieldsAgentInterface.QFAServiceReference.DaysOfTheWeek dayOfWeek {
            get {
                return this.dayOfWeekField;
            }
            set {
                if ((this.dayOfWeekField.Equals(value) != true)) {
                    this.dayOfWeekField = value;
                    this.RaisePropertyChanged("dayOfWeek");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public WebAdminQuickFieldsAgentInterface.QFAServiceReference.MonthsOfTheYear monthsOfTheYear {
            get {
                return this.monthsOfTheYearField;
            }
            set {
                if ((this.monthsOfTheYearField.Equals(value) != true)) {
                    this.monthsOfTheYearField = value;
                    this.RaisePropertyChanged("monthsOfTheYear");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public WebAdminQuickFieldsAgentInterface.QFAServiceReference.WhichWeek whichWeek {
            get {
                return this.whichWeekField;
            }
            set {
                if ((this.whichWeekField.Equals(value) != true)) {
                    this.whichWeekField = value;
                    this.RaisePropertyChanged("whichWeek");
                }
            }
        }
    }
}
