namespace WebAdminQuickFieldsAgentInterface.QFAServiceReference {
    using System;
    using System.ServiceModel;

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class AgentServiceClient : System.ServiceModel.ClientBase<IAgentService>, IAgentService {
        
        public AgentServiceClient() {
        }
        
        public AgentServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public AgentServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public AgentServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public AgentServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public System.IO.Stream RetrieveLog(OutputLogReference logReference, OutputLogPart part) {
            return base.Channel.RetrieveLog(logReference, part);
        }
        
        public string BeginImportReferenceTransaction() {
            return base.Channel.BeginImportReferenceTransaction();
        }
        
        public SessionReferenceTransactionStatus CompleteImportReferenceTransaction(string transactionId) {
            return base.Channel.CompleteImportReferenceTransaction(transactionId);
        }
        
        public SessionReferenceTransactionStatus GetImportReferenceTransactionStatus(string transactionId) {
            return base.Channel.GetImportReferenceTransactionStatus(transactionId);
        }
        
        public string RequestImportTransactionRSAKey(string transactionId) {
            return base.Channel.RequestImportTransactionRSAKey(transactionId);
        }
        
        public bool SetImportTransactionPassword(string transactionId, string passwordCipher) {
            return base.Channel.SetImportTransactionPassword(transactionId, passwordCipher);
        }
        
        public SessionReferenceTransactionStatus ChangeImportTransactionReferenceName(string transactionId, string newReferenceName) {
            return base.Channel.ChangeImportTransactionReferenceName(transactionId, newReferenceName);
        }
        
        public SessionReferenceTransactionStatus ChangeUNCPath(string transactionId, string uncPath) {
            return base.Channel.ChangeUNCPath(transactionId, uncPath);
        }
        
        public SessionReference RequestImportTransactionItem(string transactionId) {
            return base.Channel.RequestImportTransactionItem(transactionId);
        }
        
        public ConnectResult Connect(ConnectOptions options) {
            return base.Channel.Connect(options);
        }
        
        public void Disconnect(ConnectResult connection) {
            base.Channel.Disconnect(connection);
        }
        
        public GenericTransfer BeginTransferringItems(ItemTransferCategory itemCategory, string filter1, object filter2) {
            return base.Channel.BeginTransferringItems(itemCategory, filter1, filter2);
        }
        
        public GenericTransfer ContinueTransferringItems(string transferId, int index) {
            return base.Channel.ContinueTransferringItems(transferId, index);
        }
        
        public void FinishTransferringItems(string transferId) {
            base.Channel.FinishTransferringItems(transferId);
        }
        
        public bool DeleteItems(ItemTransferCategory itemCategory, GenericTransfer transfer) {
            return base.Channel.DeleteItems(itemCategory, transfer);
        }
        
        public bool DeleteAllItems(ItemTransferCategory itemCategory) {
            return base.Channel.DeleteAllItems(itemCategory);
        }
        
        public SessionReferenceTransactionStatus EditSessionReference(string referenceName, string property, string value) {
            return base.Channel.EditSessionReference(referenceName, property, value);
        }
        
        public Schedule GetSchedule(string scheduleName) {
            return base.Channel.GetSchedule(scheduleName);
        }
        
        public InstanceDetails GetInstanceDetails(string scheduleName, string instanceId) {
            return base.Channel.GetInstanceDetails(scheduleName, instanceId);
        }
        
        public Results GetInstanceResults(InstanceDetails details) {
            return base.Channel.GetInstanceResults(details);
        }
        
        public SessionReference GetSessionReference(string sessionReferenceName) {
            return base.Channel.GetSessionReference(sessionReferenceName);
        }
        
        public CurrentScheduleSnapshot AddSchedule(Schedule schedule) {
            return base.Channel.AddSchedule(schedule);
        }
        
        public void EditSchedule(Schedule schedule) {
            base.Channel.EditSchedule(schedule);
        }
        
        public void SetSettings(Settings settings) {
            base.Channel.SetSettings(settings);
        }
        
        public object GetProperty(ServicePropertyCode propertyCode, object param) {
            return base.Channel.GetProperty(propertyCode, param);
        }
        
        public void SetProperty(ServicePropertyCode propertyCode, object value, object reserved) {
            base.Channel.SetProperty(propertyCode, value, reserved);
        }
        
        public string SuggestItemName(string reservationId, ItemTransferCategory itemCategory, string name, System.TimeSpan reserveTime) {
            return base.Channel.SuggestItemName(reservationId, itemCategory, name, reserveTime);
        }
        
        public void ReleaseItemName(string reservationId, ItemTransferCategory itemCategory, string name) {
            base.Channel.ReleaseItemName(reservationId, itemCategory, name);
        }
        
        public AgentItemBrowseInfo OpenBrowseStream(string path) {
            return base.Channel.OpenBrowseStream(path);
        }
        
        public CurrentScheduleSnapshot PerformScheduleAction(string schedule, CurrentScheduleAction action) {
            return base.Channel.PerformScheduleAction(schedule, action);
        }
        
        public string PerformTask(TaskOptions options) {
            return base.Channel.PerformTask(options);
        }
        
        public AsyncOperationResult StartErrorAnalysis(Filter filter) {
            return base.Channel.StartErrorAnalysis(filter);
        }
        
        public string OpenSessionImportStream(string name, string password, int expectedSize) {
            return base.Channel.OpenSessionImportStream(name, password, expectedSize);
        }
        
        public void SetCurrentImportStream(string transferId, bool resetStream) {
            base.Channel.SetCurrentImportStream(transferId, resetStream);
        }
        
        public void ImportSession(System.IO.Stream stream) {
            base.Channel.ImportSession(stream);
        }
        
        public SessionReference CloseSessionImportStream(string transferId) {
            return base.Channel.CloseSessionImportStream(transferId);
        }
        
        public AsyncOperationResult StartSessionValidation(string sessionName, bool isTransactionId) {
            return base.Channel.StartSessionValidation(sessionName, isTransactionId);
        }
        
        public void FinishAsyncOperation(string transferId) {
            base.Channel.FinishAsyncOperation(transferId);
        }
        
        public AsyncOperationResult CheckAsyncOperationStatus(string transferId) {
            return base.Channel.CheckAsyncOperationStatus(transferId);
        }
        
        public System.IO.Stream RetrieveAsyncOperationResult(string transferId) {
            return base.Channel.RetrieveAsyncOperationResult(transferId);
        }
        
        public GenericTransfer GetTaskResults(string taskName, string instanceId) {
            return base.Channel.GetTaskResults(taskName, instanceId);
        }
        
        public void TestEmail(EmailProperties emailProperties) {
            base.Channel.TestEmail(emailProperties);
        }
    }
}
