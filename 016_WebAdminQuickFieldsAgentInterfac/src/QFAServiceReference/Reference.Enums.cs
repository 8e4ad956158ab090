namespace WebAdminQuickFieldsAgentInterface.QFAServiceReference {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="OutputLogPart", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Component" +
        "Model")]
    public enum OutputLogPart : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Log = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Summary = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Errors = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Monitor = 3,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="LoggingLevel", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Runtime" +
        "")]
    public enum LoggingLevel : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Critical = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Low = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Medium = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        High = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DiagnosticError = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Diagnostic = 7,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Flags()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ScheduleOptionFlags", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Compo" +
        "nentModel")]
    public enum ScheduleOptionFlags : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ScanPages = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        StoreDocuments = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SendsEmail = 16,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SendEmailOnErrors = 32,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SendEmailIfInactive = 64,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        StartTask = 256,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        StartTaskIfError = 512,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        StartTaskIfInactive = 1024,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ItemTransferCategory", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Ser" +
        "vices")]
    public enum ItemTransferCategory : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Schedule = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SessionReference = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ResultLog = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OutputLog = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ScheduleSnapshot = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Settings = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InstanceDetails = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SessionSchedules = 7,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="TriggerType", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent")]
    public enum TriggerType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RunOnce = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RunDaily = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RunWeekly = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RunMonthly = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RunMonthlyDOW = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OnIdle = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OnSystemStart = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OnLogon = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 1000,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ScheduleStatus", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Compon" +
        "entModel")]
    public enum ScheduleStatus : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NeverRun = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Active = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Running = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unlinked = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Disabled = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Expired = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UnlinkedTask = 6,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Finished = 7,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Queued = 8,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Flags()]
    [System.Runtime.Serialization.DataContractAttribute(Name="LastRunStatusCode", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Comp" +
        "onentModel")]
    public enum LastRunStatusCode : int {

        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Success = 1,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Error = 2,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Inactive = 4,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Killed = 8,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unstored = 16,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unidentified = 32,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        ProcessingError = 64,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        StorageError = 128,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        NoLogError = 256,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Flags()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MonthsOfTheYear", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent")]
    public enum MonthsOfTheYear : short {

        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        January = 1,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        February = 2,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        March = 4,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        April = 8,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        May = 16,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        June = 32,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        July = 64,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        August = 128,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        September = 256,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        October = 512,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        November = 1024,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        December = 2048,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="WhichWeek", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent")]
    public enum WhichWeek : short {

        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        FirstWeek = 1,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        SecondWeek = 2,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        ThirdWeek = 3,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        FourthWeek = 4,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        LastWeek = 5,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Flags()]
    [System.Runtime.Serialization.DataContractAttribute(Name="InstanceDetailsFlags", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.C" +
        "omponentModel")]
    public enum InstanceDetailsFlags : int {

        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        HasLog = 1,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        HasMonitor = 2,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        HasError = 4,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        HasSummary = 8,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        HasResults = 16,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Flags()]
    [System.Runtime.Serialization.DataContractAttribute(Name="SessionReferenceTransactionStatus", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.Q" +
        "uickFields.Agent.Services")]
    public enum SessionReferenceTransactionStatus : int {

        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Busy = 1,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        PasswordRequired = 2,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Completed = 4,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        ReadingSession = 8,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        SessionNotFound = 16,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        SessionDetailsAvailable = 32,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        ReferenceNameInUse = 64,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        TransactionAlreadyInProgress = 128,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Started = 256,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        TooManyImports = 512,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        ReferenceNameInvalid = 1024,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ServicePropertyCode", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFie" +
        "lds.Agent.Services")]
    public enum ServicePropertyCode : int {

        [System.Runtime.Serialization.EnumMemberAttribute()]
        AvailableLanguages = 1,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ServiceFaultCode", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFie" +
        "lds.Agent.Services")]
    public enum ServiceFaultCode : int {

        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        FailedToCreateCriticalDirectory = 800,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        FailedToSerializeItem = 801,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        FailedToDeleteItem = 802,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        FailedToOpenItem = 803,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        ActionNotSupported = 804,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        ActionNotImplemented = 805,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        TransferError = 806,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        TransferIncomplete = 807,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GenericServiceError = 808,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        PortInUse = 809,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotLicensed = 810,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        LicenseExpired = 811,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        LicenseNotFound = 812,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        LicenseInvalid = 813,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        LicenseUnknown = 814,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        LicenseGracePeriod = 815,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        LicenseNotInitialized = 816,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        LicenseUnknownCode = 817,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        QuickFieldsNotFound = 820,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        QuickFieldsMonitorNotFound = 821,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        SessionDeleteSchedulesExist = 900,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        SessionDeleteUnknown = 901,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        FailedToSyncSchedule = 902,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        SessionAlreadyExists = 903,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        TransactionAccessDenied1 = 904,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        TransactionAccessDenied2 = 905,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        TransactionNotFound = 906,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        StartupError = 907,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        ScheduleNameInUse = 908,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        RemoteConfigurationDisabled = 909,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="InstanceStatus", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields." +
        "Agent.Runtime")]
    public enum InstanceStatus : int {

        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Running = 1,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Queued = 2,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Completed = 3,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Killed = 4,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Error = 5,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Inactive = 6,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotFound = 7,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Invalid = 8,
    }
}
