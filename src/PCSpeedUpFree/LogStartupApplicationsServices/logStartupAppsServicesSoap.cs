namespace PCSpeedUpFree.LogStartupApplicationsServices {
    using System.Xml.Serialization;
    using System;
    using System.ServiceModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="LogStartupApplicationsServices.logStartupAppsServicesSoap")]
    public interface logStartupAppsServicesSoap {
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/logStartupAppsServicesToDB", ReplyAction="*"), 
         System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.IAsyncResult BeginlogStartupAppsServicesToDB(StartupApp[] apps, string[] @params, System.AsyncCallback callback, object asyncState);
        
        bool EndlogStartupAppsServicesToDB(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/logStartupAppsServicesToDB2", ReplyAction="*"), 
         System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.IAsyncResult BeginlogStartupAppsServicesToDB2(StartupApp[] apps, System.AsyncCallback callback, object asyncState);
        
        StartupAppResult[] EndlogStartupAppsServicesToDB2(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/logStartupAppsServicesActions", ReplyAction="*"), 
         System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.IAsyncResult BeginlogStartupAppsServicesActions(StartupAppAction[] apps, System.AsyncCallback callback, object asyncState);
        
        bool EndlogStartupAppsServicesActions(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/GetStartupAppsActionInfos", ReplyAction="*"), 
         System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.IAsyncResult BeginGetStartupAppsActionInfos(string[] appHashes, System.AsyncCallback callback, object asyncState);
        
        StartupAppActionInfo[] EndGetStartupAppsActionInfos(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/GetStartupAppsActionDetails", ReplyAction="*"), 
         System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.IAsyncResult BeginGetStartupAppsActionDetails(string[] appHashes, string language, System.AsyncCallback callback, object asyncState);
        
        StartupAppActionDetail[] EndGetStartupAppsActionDetails(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/logBackgroundAppsToDB", ReplyAction="*"), 
         System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.IAsyncResult BeginlogBackgroundAppsToDB(BackgroundApp[] apps, System.AsyncCallback callback, object asyncState);
        
        BackgroundAppResult[] EndlogBackgroundAppsToDB(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/logBackgroundAppsActions", ReplyAction="*"), 
         System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.IAsyncResult BeginlogBackgroundAppsActions(BackgroundAppAction[] apps, System.AsyncCallback callback, object asyncState);
        
        bool EndlogBackgroundAppsActions(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/GetBackgroundAppsActionInfos", ReplyAction="*"), 
         System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.IAsyncResult BeginGetBackgroundAppsActionInfos(string[] appHashes, System.AsyncCallback callback, object asyncState);
        
        BackgroundAppActionInfo[] EndGetBackgroundAppsActionInfos(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/logPCInfo", ReplyAction="*"), 
         System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.IAsyncResult BeginlogPCInfo(PCInfo info, System.AsyncCallback callback, object asyncState);
        
        bool EndlogPCInfo(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/logDriveInfos", ReplyAction="*"), 
         System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.IAsyncResult BeginlogDriveInfos(DriveInfo[] driveInfos, System.AsyncCallback callback, object asyncState);
        
        int EndlogDriveInfos(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/logBoottimeInfos", ReplyAction="*"), 
         System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.IAsyncResult BeginlogBoottimeInfos(string uniqueID, BoottimeInfo[] boottimeInfos, System.AsyncCallback callback, object asyncState);
        
        bool EndlogBoottimeInfos(System.IAsyncResult result);
    }
}
