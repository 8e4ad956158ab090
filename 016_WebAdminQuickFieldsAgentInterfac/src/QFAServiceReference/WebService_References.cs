namespace WebAdminQuickFieldsAgentInterface.QFAServiceReference {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="AgentItemBrowseType", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Com" +
        "ponentModel")]
    public enum AgentItemBrowseType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Folder = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Session = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LogicalDrive = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RecentSession = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RecentSessions = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MyComputer = 5,
    }
    
    /// <summary>
    /// Indicates the current status of an agent operation which may take a long time.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="AsyncOperationStatus", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Ser" +
        "vices")]
    public enum AsyncOperationStatus : int {
        
        /// <summary>
        /// The task has not been started.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotStarted = 0,
        
        /// <summary>
        /// The task is currently running, and no progress information is available.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Running = 1,
        
        /// <summary>
        /// The task is currently running, and progress information is available.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RunningProgressAvailable = 2,
        
        /// <summary>
        /// The task has finished.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Finished = 3,
        
        /// <summary>
        /// The task was canceled.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Canceled = 4,
    }
    
    /// <summary>
    /// Enumeration of the different actions that can be performed on a schedule.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CurrentScheduleAction", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Ser" +
        "vices")]
    public enum CurrentScheduleAction : int {
        
        /// <summary>
        /// No operation requested.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        /// <summary>
        /// Disable this schedule.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Disable = 1,
        
        /// <summary>
        /// Execute this schedule.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Execute = 2,
        
        /// <summary>
        /// Terminate the running session of this schedule.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Terminate = 3,
        
        /// <summary>
        /// Remove this schedule from the queue.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RemoveFromQueue = 4,
        
        /// <summary>
        /// Move this schedule down in the queue.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MoveDown = 5,
        
        /// <summary>
        /// Move this schedule up in the queue.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MoveUp = 6,
        
        /// <summary>
        /// Enable this schedule.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Enable = 7,
        
        /// <summary>
        /// Stop this schedule.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Stop = 8,
    }
    
    /// <summary>
    /// Enumeration of days of the week
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DaysOfTheWeek", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent")]
    [System.FlagsAttribute()]
    public enum DaysOfTheWeek : short {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Sunday = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Monday = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Tuesday = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Wednesday = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Thursday = 16,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Friday = 32,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Saturday = 64,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="EmailReportType", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent")]
    [System.FlagsAttribute()]
    public enum EmailReportType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Warnings = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Errors = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        All = 2147483647,
    }
}
