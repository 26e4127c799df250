namespace PCSpeedUpFree.LogError {
    using System.Xml.Serialization;
    using System;
    using System.ServiceModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="LogError.logErrorSoap")]
    public interface logErrorSoap {
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/logError", ReplyAction="*"), 
         System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.IAsyncResult BeginlogError(string errorMessage, string uniqueID, string clientInfo, string userMessage, int severity, System.AsyncCallback callback, object asyncState);
        
        int EndlogError(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/logError2", ReplyAction="*"), 
         System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.IAsyncResult BeginlogError2(string errorMessage, string uniqueID, string clientInfo, string userMessage, int severity, int productID, System.AsyncCallback callback, object asyncState);
        
        int EndlogError2(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/logError3", ReplyAction="*"), 
         System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.IAsyncResult BeginlogError3(string errorMessage, string uniqueID, string clientInfo, string userMessage, int severity, int productID, int count, System.AsyncCallback callback, object asyncState);
        
        int EndlogError3(System.IAsyncResult result);
    }
}
