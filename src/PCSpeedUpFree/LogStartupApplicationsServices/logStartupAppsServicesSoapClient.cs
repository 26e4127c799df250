namespace PCSpeedUpFree.LogStartupApplicationsServices {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class logStartupAppsServicesSoapClient : System.ServiceModel.ClientBase<logStartupAppsServicesSoap>, logStartupAppsServicesSoap {
        private System.ServiceModel.ClientBase<logStartupAppsServicesSoap>.BeginOperationDelegate onBeginlogStartupAppsServicesToDBDelegate;
        private System.ServiceModel.ClientBase<logStartupAppsServicesSoap>.EndOperationDelegate onEndlogStartupAppsServicesToDBDelegate;
        private System.Threading.SendOrPostCallback onlogStartupAppsServicesToDBCompletedDelegate;
        private System.ServiceModel.ClientBase<logStartupAppsServicesSoap>.BeginOperationDelegate onBeginlogStartupAppsServicesToDB2Delegate;
        private System.ServiceModel.ClientBase<logStartupAppsServicesSoap>.EndOperationDelegate onEndlogStartupAppsServicesToDB2Delegate;
        private System.Threading.SendOrPostCallback onlogStartupAppsServicesToDB2CompletedDelegate;
        private System.ServiceModel.ClientBase<logStartupAppsServicesSoap>.BeginOperationDelegate onBeginlogStartupAppsServicesActionsDelegate;
        private System.ServiceModel.ClientBase<logStartupAppsServicesSoap>.EndOperationDelegate onEndlogStartupAppsServicesActionsDelegate;
        private System.Threading.SendOrPostCallback onlogStartupAppsServicesActionsCompletedDelegate;
        private System.ServiceModel.ClientBase<logStartupAppsServicesSoap>.BeginOperationDelegate onBeginGetStartupAppsActionInfosDelegate;
        private System.ServiceModel.ClientBase<logStartupAppsServicesSoap>.EndOperationDelegate onEndGetStartupAppsActionInfosDelegate;
        private System.Threading.SendOrPostCallback onGetStartupAppsActionInfosCompletedDelegate;
        private System.ServiceModel.ClientBase<logStartupAppsServicesSoap>.BeginOperationDelegate onBeginGetStartupAppsActionDetailsDelegate;
        private System.ServiceModel.ClientBase<logStartupAppsServicesSoap>.EndOperationDelegate onEndGetStartupAppsActionDetailsDelegate;
        private System.Threading.SendOrPostCallback onGetStartupAppsActionDetailsCompletedDelegate;
        private System.ServiceModel.ClientBase<logStartupAppsServicesSoap>.BeginOperationDelegate onBeginlogBackgroundAppsToDBDelegate;
        private System.ServiceModel.ClientBase<logStartupAppsServicesSoap>.EndOperationDelegate onEndlogBackgroundAppsToDBDelegate;
        private System.Threading.SendOrPostCallback onlogBackgroundAppsToDBCompletedDelegate;
        private System.ServiceModel.ClientBase<logStartupAppsServicesSoap>.BeginOperationDelegate onBeginlogBackgroundAppsActionsDelegate;
        private System.ServiceModel.ClientBase<logStartupAppsServicesSoap>.EndOperationDelegate onEndlogBackgroundAppsActionsDelegate;
        private System.Threading.SendOrPostCallback onlogBackgroundAppsActionsCompletedDelegate;
        private System.ServiceModel.ClientBase<logStartupAppsServicesSoap>.BeginOperationDelegate onBeginGetBackgroundAppsActionInfosDelegate;
        private System.ServiceModel.ClientBase<logStartupAppsServicesSoap>.EndOperationDelegate onEndGetBackgroundAppsActionInfosDelegate;
        private System.Threading.SendOrPostCallback onGetBackgroundAppsActionInfosCompletedDelegate;
        private System.ServiceModel.ClientBase<logStartupAppsServicesSoap>.BeginOperationDelegate onBeginlogPCInfoDelegate;
        private System.ServiceModel.ClientBase<logStartupAppsServicesSoap>.EndOperationDelegate onEndlogPCInfoDelegate;
        private System.Threading.SendOrPostCallback onlogPCInfoCompletedDelegate;
        private System.ServiceModel.ClientBase<logStartupAppsServicesSoap>.BeginOperationDelegate onBeginlogDriveInfosDelegate;
        private System.ServiceModel.ClientBase<logStartupAppsServicesSoap>.EndOperationDelegate onEndlogDriveInfosDelegate;
        private System.Threading.SendOrPostCallback onlogDriveInfosCompletedDelegate;
        private System.ServiceModel.ClientBase<logStartupAppsServicesSoap>.BeginOperationDelegate onBeginlogBoottimeInfosDelegate;
        private System.ServiceModel.ClientBase<logStartupAppsServicesSoap>.EndOperationDelegate onEndlogBoottimeInfosDelegate;
        private System.Threading.SendOrPostCallback onlogBoottimeInfosCompletedDelegate;
        private System.ServiceModel.ClientBase<logStartupAppsServicesSoap>.BeginOperationDelegate onBeginOpenDelegate;
        private System.ServiceModel.ClientBase<logStartupAppsServicesSoap>.EndOperationDelegate onEndOpenDelegate;
        private System.Threading.SendOrPostCallback onOpenCompletedDelegate;
        private System.ServiceModel.ClientBase<logStartupAppsServicesSoap>.BeginOperationDelegate onBeginCloseDelegate;
        private System.ServiceModel.ClientBase<logStartupAppsServicesSoap>.EndOperationDelegate onEndCloseDelegate;
        private System.Threading.SendOrPostCallback onCloseCompletedDelegate;

        /// <remarks/>
        public event System.EventHandler<logStartupAppsServicesToDBCompletedEventArgs> logStartupAppsServicesToDBCompleted;

        /// <remarks/>
        public event System.EventHandler<logStartupAppsServicesToDB2CompletedEventArgs> logStartupAppsServicesToDB2Completed;

        /// <remarks/>
        public event System.EventHandler<logStartupAppsServicesActionsCompletedEventArgs> logStartupAppsServicesActionsCompleted;

        /// <remarks/>
        public event System.EventHandler<GetStartupAppsActionInfosCompletedEventArgs> GetStartupAppsActionInfosCompleted;

        /// <remarks/>
        public event System.EventHandler<GetStartupAppsActionDetailsCompletedEventArgs> GetStartupAppsActionDetailsCompleted;

        /// <remarks/>
        public event System.EventHandler<logBackgroundAppsToDBCompletedEventArgs> logBackgroundAppsToDBCompleted;

        /// <remarks/>
        public event System.EventHandler<logBackgroundAppsActionsCompletedEventArgs> logBackgroundAppsActionsCompleted;

        /// <remarks/>
        public event System.EventHandler<GetBackgroundAppsActionInfosCompletedEventArgs> GetBackgroundAppsActionInfosCompleted;

        /// <remarks/>
        public event System.EventHandler<logPCInfoCompletedEventArgs> logPCInfoCompleted;

        /// <remarks/>
        public event System.EventHandler<logDriveInfosCompletedEventArgs> logDriveInfosCompleted;

        /// <remarks/>
        public event System.EventHandler<logBoottimeInfosCompletedEventArgs> logBoottimeInfosCompleted;
        
        /// <remarks/>
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> OpenCompleted;
        
        /// <remarks/>
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> CloseCompleted;
        
        /// <remarks/>
        public logStartupAppsServicesSoapClient() : 
                base(new System.ServiceModel.BasicHttpBinding(), new System.ServiceModel.EndpointAddress(PCSpeedUp.Misc.ConfigurationManager.AppSettings["LogStartupAppsServicesUrl"])) {
        }
        
        /// <remarks/>
        public logStartupAppsServicesSoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        /// <remarks/>
        public logStartupAppsServicesSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        /// <remarks/>
        public logStartupAppsServicesSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        /// <remarks/>
        public logStartupAppsServicesSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        /// <remarks/>
        public System.Net.CookieContainer CookieContainer {
            get {
                System.ServiceModel.Channels.IHttpCookieContainerManager httpCookieContainerManager = this.InnerChannel.GetProperty<System.ServiceModel.Channels.IHttpCookieContainerManager>();
                if ((httpCookieContainerManager != null)) {
                    return httpCookieContainerManager.CookieContainer;
                }
                else {
                    return null;
                }
            }
            set {
                System.ServiceModel.Channels.IHttpCookieContainerManager httpCookieContainerManager = this.InnerChannel.GetProperty<System.ServiceModel.Channels.IHttpCookieContainerManager>();
                if ((httpCookieContainerManager != null)) {
                    httpCookieContainerManager.CookieContainer = value;
                }
                else {
                    throw new System.InvalidOperationException("Unable to set the CookieContainer. Please make sure the binding contains an " +
                            "HttpCookieContainerBindingElement.");
                }
            }
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult logStartupAppsServicesSoap.BeginlogStartupAppsServicesToDB(StartupApp[] apps, string[] @params, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginlogStartupAppsServicesToDB(apps, @params, callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        bool logStartupAppsServicesSoap.EndlogStartupAppsServicesToDB(System.IAsyncResult result) {
            return base.Channel.EndlogStartupAppsServicesToDB(result);
        }
        
        private System.IAsyncResult OnBeginlogStartupAppsServicesToDB(object[] inValues, System.AsyncCallback callback, object asyncState) {
            StartupApp[] apps = ((StartupApp[])(inValues[0]));
            string[] @params = ((string[])(inValues[1]));
            return ((logStartupAppsServicesSoap)(this)).BeginlogStartupAppsServicesToDB(apps, @params, callback, asyncState);
        }
        
        private object[] OnEndlogStartupAppsServicesToDB(System.IAsyncResult result) {
            bool retVal = ((logStartupAppsServicesSoap)(this)).EndlogStartupAppsServicesToDB(result);
            return new object[] {
                    retVal};
        }
        
        private void OnlogStartupAppsServicesToDBCompleted(object state) {
            if ((this.logStartupAppsServicesToDBCompleted != null)) {
                System.ServiceModel.ClientBase<logStartupAppsServicesSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<logStartupAppsServicesSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.logStartupAppsServicesToDBCompleted(this, new logStartupAppsServicesToDBCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void logStartupAppsServicesToDBAsync(StartupApp[] apps, string[] @params) {
            this.logStartupAppsServicesToDBAsync(apps, @params, null);
        }
        
        /// <remarks/>
        public void logStartupAppsServicesToDBAsync(StartupApp[] apps, string[] @params, object userState) {
            if ((this.onBeginlogStartupAppsServicesToDBDelegate == null)) {
                this.onBeginlogStartupAppsServicesToDBDelegate = new System.ServiceModel.ClientBase<logStartupAppsServicesSoap>.BeginOperationDelegate(this.OnBeginlogStartupAppsServicesToDB);
            }
            if ((this.onEndlogStartupAppsServicesToDBDelegate == null)) {
                this.onEndlogStartupAppsServicesToDBDelegate = new System.ServiceModel.ClientBase<logStartupAppsServicesSoap>.EndOperationDelegate(this.OnEndlogStartupAppsServicesToDB);
            }
            if ((this.onlogStartupAppsServicesToDBCompletedDelegate == null)) {
                this.onlogStartupAppsServicesToDBCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnlogStartupAppsServicesToDBCompleted);
            }
            base.InvokeAsync(this.onBeginlogStartupAppsServicesToDBDelegate, new object[] {
                        apps,
                        @params}, this.onEndlogStartupAppsServicesToDBDelegate, this.onlogStartupAppsServicesToDBCompletedDelegate, userState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult logStartupAppsServicesSoap.BeginlogStartupAppsServicesToDB2(StartupApp[] apps, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginlogStartupAppsServicesToDB2(apps, callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        StartupAppResult[] logStartupAppsServicesSoap.EndlogStartupAppsServicesToDB2(System.IAsyncResult result) {
            return base.Channel.EndlogStartupAppsServicesToDB2(result);
        }
        
        private System.IAsyncResult OnBeginlogStartupAppsServicesToDB2(object[] inValues, System.AsyncCallback callback, object asyncState) {
            StartupApp[] apps = ((StartupApp[])(inValues[0]));
            return ((logStartupAppsServicesSoap)(this)).BeginlogStartupAppsServicesToDB2(apps, callback, asyncState);
        }
        
        private object[] OnEndlogStartupAppsServicesToDB2(System.IAsyncResult result) {
            StartupAppResult[] retVal = ((logStartupAppsServicesSoap)(this)).EndlogStartupAppsServicesToDB2(result);
            return new object[] {
                    retVal};
        }
        
        private void OnlogStartupAppsServicesToDB2Completed(object state) {
            if ((this.logStartupAppsServicesToDB2Completed != null)) {
                System.ServiceModel.ClientBase<logStartupAppsServicesSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<logStartupAppsServicesSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.logStartupAppsServicesToDB2Completed(this, new logStartupAppsServicesToDB2CompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void logStartupAppsServicesToDB2Async(StartupApp[] apps) {
            this.logStartupAppsServicesToDB2Async(apps, null);
        }
        
        /// <remarks/>
        public void logStartupAppsServicesToDB2Async(StartupApp[] apps, object userState) {
            if ((this.onBeginlogStartupAppsServicesToDB2Delegate == null)) {
                this.onBeginlogStartupAppsServicesToDB2Delegate = new System.ServiceModel.ClientBase<logStartupAppsServicesSoap>.BeginOperationDelegate(this.OnBeginlogStartupAppsServicesToDB2);
            }
            if ((this.onEndlogStartupAppsServicesToDB2Delegate == null)) {
                this.onEndlogStartupAppsServicesToDB2Delegate = new System.ServiceModel.ClientBase<logStartupAppsServicesSoap>.EndOperationDelegate(this.OnEndlogStartupAppsServicesToDB2);
            }
            if ((this.onlogStartupAppsServicesToDB2CompletedDelegate == null)) {
                this.onlogStartupAppsServicesToDB2CompletedDelegate = new System.Threading.SendOrPostCallback(this.OnlogStartupAppsServicesToDB2Completed);
            }
            base.InvokeAsync(this.onBeginlogStartupAppsServicesToDB2Delegate, new object[] {
                        apps}, this.onEndlogStartupAppsServicesToDB2Delegate, this.onlogStartupAppsServicesToDB2CompletedDelegate, userState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult logStartupAppsServicesSoap.BeginlogStartupAppsServicesActions(StartupAppAction[] apps, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginlogStartupAppsServicesActions(apps, callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        bool logStartupAppsServicesSoap.EndlogStartupAppsServicesActions(System.IAsyncResult result) {
            return base.Channel.EndlogStartupAppsServicesActions(result);
        }
        
        private System.IAsyncResult OnBeginlogStartupAppsServicesActions(object[] inValues, System.AsyncCallback callback, object asyncState) {
            StartupAppAction[] apps = ((StartupAppAction[])(inValues[0]));
            return ((logStartupAppsServicesSoap)(this)).BeginlogStartupAppsServicesActions(apps, callback, asyncState);
        }
        
        private object[] OnEndlogStartupAppsServicesActions(System.IAsyncResult result) {
            bool retVal = ((logStartupAppsServicesSoap)(this)).EndlogStartupAppsServicesActions(result);
            return new object[] {
                    retVal};
        }
        
        private void OnlogStartupAppsServicesActionsCompleted(object state) {
            if ((this.logStartupAppsServicesActionsCompleted != null)) {
                System.ServiceModel.ClientBase<logStartupAppsServicesSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<logStartupAppsServicesSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.logStartupAppsServicesActionsCompleted(this, new logStartupAppsServicesActionsCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void logStartupAppsServicesActionsAsync(StartupAppAction[] apps) {
            this.logStartupAppsServicesActionsAsync(apps, null);
        }
        
        /// <remarks/>
        public void logStartupAppsServicesActionsAsync(StartupAppAction[] apps, object userState) {
            if ((this.onBeginlogStartupAppsServicesActionsDelegate == null)) {
                this.onBeginlogStartupAppsServicesActionsDelegate = new System.ServiceModel.ClientBase<logStartupAppsServicesSoap>.BeginOperationDelegate(this.OnBeginlogStartupAppsServicesActions);
            }
            if ((this.onEndlogStartupAppsServicesActionsDelegate == null)) {
                this.onEndlogStartupAppsServicesActionsDelegate = new System.ServiceModel.ClientBase<logStartupAppsServicesSoap>.EndOperationDelegate(this.OnEndlogStartupAppsServicesActions);
            }
            if ((this.onlogStartupAppsServicesActionsCompletedDelegate == null)) {
                this.onlogStartupAppsServicesActionsCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnlogStartupAppsServicesActionsCompleted);
            }
            base.InvokeAsync(this.onBeginlogStartupAppsServicesActionsDelegate, new object[] {
                        apps}, this.onEndlogStartupAppsServicesActionsDelegate, this.onlogStartupAppsServicesActionsCompletedDelegate, userState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult logStartupAppsServicesSoap.BeginGetStartupAppsActionInfos(string[] appHashes, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetStartupAppsActionInfos(appHashes, callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        StartupAppActionInfo[] logStartupAppsServicesSoap.EndGetStartupAppsActionInfos(System.IAsyncResult result) {
            return base.Channel.EndGetStartupAppsActionInfos(result);
        }
        
        private System.IAsyncResult OnBeginGetStartupAppsActionInfos(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string[] appHashes = ((string[])(inValues[0]));
            return ((logStartupAppsServicesSoap)(this)).BeginGetStartupAppsActionInfos(appHashes, callback, asyncState);
        }
        
        private object[] OnEndGetStartupAppsActionInfos(System.IAsyncResult result) {
            StartupAppActionInfo[] retVal = ((logStartupAppsServicesSoap)(this)).EndGetStartupAppsActionInfos(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetStartupAppsActionInfosCompleted(object state) {
            if ((this.GetStartupAppsActionInfosCompleted != null)) {
                System.ServiceModel.ClientBase<logStartupAppsServicesSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<logStartupAppsServicesSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.GetStartupAppsActionInfosCompleted(this, new GetStartupAppsActionInfosCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void GetStartupAppsActionInfosAsync(string[] appHashes) {
            this.GetStartupAppsActionInfosAsync(appHashes, null);
        }
        
        /// <remarks/>
        public void GetStartupAppsActionInfosAsync(string[] appHashes, object userState) {
            if ((this.onBeginGetStartupAppsActionInfosDelegate == null)) {
                this.onBeginGetStartupAppsActionInfosDelegate = new System.ServiceModel.ClientBase<logStartupAppsServicesSoap>.BeginOperationDelegate(this.OnBeginGetStartupAppsActionInfos);
            }
            if ((this.onEndGetStartupAppsActionInfosDelegate == null)) {
                this.onEndGetStartupAppsActionInfosDelegate = new System.ServiceModel.ClientBase<logStartupAppsServicesSoap>.EndOperationDelegate(this.OnEndGetStartupAppsActionInfos);
            }
            if ((this.onGetStartupAppsActionInfosCompletedDelegate == null)) {
                this.onGetStartupAppsActionInfosCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetStartupAppsActionInfosCompleted);
            }
            base.InvokeAsync(this.onBeginGetStartupAppsActionInfosDelegate, new object[] {
                        appHashes}, this.onEndGetStartupAppsActionInfosDelegate, this.onGetStartupAppsActionInfosCompletedDelegate, userState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult logStartupAppsServicesSoap.BeginGetStartupAppsActionDetails(string[] appHashes, string language, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetStartupAppsActionDetails(appHashes, language, callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        StartupAppActionDetail[] logStartupAppsServicesSoap.EndGetStartupAppsActionDetails(System.IAsyncResult result) {
            return base.Channel.EndGetStartupAppsActionDetails(result);
        }
        
        private System.IAsyncResult OnBeginGetStartupAppsActionDetails(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string[] appHashes = ((string[])(inValues[0]));
            string language = ((string)(inValues[1]));
            return ((logStartupAppsServicesSoap)(this)).BeginGetStartupAppsActionDetails(appHashes, language, callback, asyncState);
        }
        
        private object[] OnEndGetStartupAppsActionDetails(System.IAsyncResult result) {
            StartupAppActionDetail[] retVal = ((logStartupAppsServicesSoap)(this)).EndGetStartupAppsActionDetails(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetStartupAppsActionDetailsCompleted(object state) {
            if ((this.GetStartupAppsActionDetailsCompleted != null)) {
                System.ServiceModel.ClientBase<logStartupAppsServicesSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<logStartupAppsServicesSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.GetStartupAppsActionDetailsCompleted(this, new GetStartupAppsActionDetailsCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void GetStartupAppsActionDetailsAsync(string[] appHashes, string language) {
            this.GetStartupAppsActionDetailsAsync(appHashes, language, null);
        }
        
        /// <remarks/>
        public void GetStartupAppsActionDetailsAsync(string[] appHashes, string language, object userState) {
            if ((this.onBeginGetStartupAppsActionDetailsDelegate == null)) {
                this.onBeginGetStartupAppsActionDetailsDelegate = new System.ServiceModel.ClientBase<logStartupAppsServicesSoap>.BeginOperationDelegate(this.OnBeginGetStartupAppsActionDetails);
            }
            if ((this.onEndGetStartupAppsActionDetailsDelegate == null)) {
                this.onEndGetStartupAppsActionDetailsDelegate = new System.ServiceModel.ClientBase<logStartupAppsServicesSoap>.EndOperationDelegate(this.OnEndGetStartupAppsActionDetails);
            }
            if ((this.onGetStartupAppsActionDetailsCompletedDelegate == null)) {
                this.onGetStartupAppsActionDetailsCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetStartupAppsActionDetailsCompleted);
            }
            base.InvokeAsync(this.onBeginGetStartupAppsActionDetailsDelegate, new object[] {
                        appHashes,
                        language}, this.onEndGetStartupAppsActionDetailsDelegate, this.onGetStartupAppsActionDetailsCompletedDelegate, userState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult logStartupAppsServicesSoap.BeginlogBackgroundAppsToDB(BackgroundApp[] apps, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginlogBackgroundAppsToDB(apps, callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        BackgroundAppResult[] logStartupAppsServicesSoap.EndlogBackgroundAppsToDB(System.IAsyncResult result) {
            return base.Channel.EndlogBackgroundAppsToDB(result);
        }
        
        private System.IAsyncResult OnBeginlogBackgroundAppsToDB(object[] inValues, System.AsyncCallback callback, object asyncState) {
            BackgroundApp[] apps = ((BackgroundApp[])(inValues[0]));
            return ((logStartupAppsServicesSoap)(this)).BeginlogBackgroundAppsToDB(apps, callback, asyncState);
        }
        
        private object[] OnEndlogBackgroundAppsToDB(System.IAsyncResult result) {
            BackgroundAppResult[] retVal = ((logStartupAppsServicesSoap)(this)).EndlogBackgroundAppsToDB(result);
            return new object[] {
                    retVal};
        }
        
        private void OnlogBackgroundAppsToDBCompleted(object state) {
            if ((this.logBackgroundAppsToDBCompleted != null)) {
                System.ServiceModel.ClientBase<logStartupAppsServicesSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<logStartupAppsServicesSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.logBackgroundAppsToDBCompleted(this, new logBackgroundAppsToDBCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void logBackgroundAppsToDBAsync(BackgroundApp[] apps) {
            this.logBackgroundAppsToDBAsync(apps, null);
        }
        
        /// <remarks/>
        public void logBackgroundAppsToDBAsync(BackgroundApp[] apps, object userState) {
            if ((this.onBeginlogBackgroundAppsToDBDelegate == null)) {
                this.onBeginlogBackgroundAppsToDBDelegate = new System.ServiceModel.ClientBase<logStartupAppsServicesSoap>.BeginOperationDelegate(this.OnBeginlogBackgroundAppsToDB);
            }
            if ((this.onEndlogBackgroundAppsToDBDelegate == null)) {
                this.onEndlogBackgroundAppsToDBDelegate = new System.ServiceModel.ClientBase<logStartupAppsServicesSoap>.EndOperationDelegate(this.OnEndlogBackgroundAppsToDB);
            }
            if ((this.onlogBackgroundAppsToDBCompletedDelegate == null)) {
                this.onlogBackgroundAppsToDBCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnlogBackgroundAppsToDBCompleted);
            }
            base.InvokeAsync(this.onBeginlogBackgroundAppsToDBDelegate, new object[] {
                        apps}, this.onEndlogBackgroundAppsToDBDelegate, this.onlogBackgroundAppsToDBCompletedDelegate, userState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult logStartupAppsServicesSoap.BeginlogBackgroundAppsActions(BackgroundAppAction[] apps, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginlogBackgroundAppsActions(apps, callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        bool logStartupAppsServicesSoap.EndlogBackgroundAppsActions(System.IAsyncResult result) {
            return base.Channel.EndlogBackgroundAppsActions(result);
        }
        
        private System.IAsyncResult OnBeginlogBackgroundAppsActions(object[] inValues, System.AsyncCallback callback, object asyncState) {
            BackgroundAppAction[] apps = ((BackgroundAppAction[])(inValues[0]));
            return ((logStartupAppsServicesSoap)(this)).BeginlogBackgroundAppsActions(apps, callback, asyncState);
        }
        
        private object[] OnEndlogBackgroundAppsActions(System.IAsyncResult result) {
            bool retVal = ((logStartupAppsServicesSoap)(this)).EndlogBackgroundAppsActions(result);
            return new object[] {
                    retVal};
        }
        
        private void OnlogBackgroundAppsActionsCompleted(object state) {
            if ((this.logBackgroundAppsActionsCompleted != null)) {
                System.ServiceModel.ClientBase<logStartupAppsServicesSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<logStartupAppsServicesSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.logBackgroundAppsActionsCompleted(this, new logBackgroundAppsActionsCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void logBackgroundAppsActionsAsync(BackgroundAppAction[] apps) {
            this.logBackgroundAppsActionsAsync(apps, null);
        }
        
        /// <remarks/>
        public void logBackgroundAppsActionsAsync(BackgroundAppAction[] apps, object userState) {
            if ((this.onBeginlogBackgroundAppsActionsDelegate == null)) {
                this.onBeginlogBackgroundAppsActionsDelegate = new System.ServiceModel.ClientBase<logStartupAppsServicesSoap>.BeginOperationDelegate(this.OnBeginlogBackgroundAppsActions);
            }
            if ((this.onEndlogBackgroundAppsActionsDelegate == null)) {
                this.onEndlogBackgroundAppsActionsDelegate = new System.ServiceModel.ClientBase<logStartupAppsServicesSoap>.EndOperationDelegate(this.OnEndlogBackgroundAppsActions);
            }
            if ((this.onlogBackgroundAppsActionsCompletedDelegate == null)) {
                this.onlogBackgroundAppsActionsCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnlogBackgroundAppsActionsCompleted);
            }
            base.InvokeAsync(this.onBeginlogBackgroundAppsActionsDelegate, new object[] {
                        apps}, this.onEndlogBackgroundAppsActionsDelegate, this.onlogBackgroundAppsActionsCompletedDelegate, userState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult logStartupAppsServicesSoap.BeginGetBackgroundAppsActionInfos(string[] appHashes, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetBackgroundAppsActionInfos(appHashes, callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        BackgroundAppActionInfo[] logStartupAppsServicesSoap.EndGetBackgroundAppsActionInfos(System.IAsyncResult result) {
            return base.Channel.EndGetBackgroundAppsActionInfos(result);
        }
        
        private System.IAsyncResult OnBeginGetBackgroundAppsActionInfos(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string[] appHashes = ((string[])(inValues[0]));
            return ((logStartupAppsServicesSoap)(this)).BeginGetBackgroundAppsActionInfos(appHashes, callback, asyncState);
        }
        
        private object[] OnEndGetBackgroundAppsActionInfos(System.IAsyncResult result) {
            BackgroundAppActionInfo[] retVal = ((logStartupAppsServicesSoap)(this)).EndGetBackgroundAppsActionInfos(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetBackgroundAppsActionInfosCompleted(object state) {
            if ((this.GetBackgroundAppsActionInfosCompleted != null)) {
                System.ServiceModel.ClientBase<logStartupAppsServicesSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<logStartupAppsServicesSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.GetBackgroundAppsActionInfosCompleted(this, new GetBackgroundAppsActionInfosCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void GetBackgroundAppsActionInfosAsync(string[] appHashes) {
            this.GetBackgroundAppsActionInfosAsync(appHashes, null);
        }
        
        /// <remarks/>
        public void GetBackgroundAppsActionInfosAsync(string[] appHashes, object userState) {
            if ((this.onBeginGetBackgroundAppsActionInfosDelegate == null)) {
                this.onBeginGetBackgroundAppsActionInfosDelegate = new System.ServiceModel.ClientBase<logStartupAppsServicesSoap>.BeginOperationDelegate(this.OnBeginGetBackgroundAppsActionInfos);
            }
            if ((this.onEndGetBackgroundAppsActionInfosDelegate == null)) {
                this.onEndGetBackgroundAppsActionInfosDelegate = new System.ServiceModel.ClientBase<logStartupAppsServicesSoap>.EndOperationDelegate(this.OnEndGetBackgroundAppsActionInfos);
            }
            if ((this.onGetBackgroundAppsActionInfosCompletedDelegate == null)) {
                this.onGetBackgroundAppsActionInfosCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetBackgroundAppsActionInfosCompleted);
            }
            base.InvokeAsync(this.onBeginGetBackgroundAppsActionInfosDelegate, new object[] {
                        appHashes}, this.onEndGetBackgroundAppsActionInfosDelegate, this.onGetBackgroundAppsActionInfosCompletedDelegate, userState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult logStartupAppsServicesSoap.BeginlogPCInfo(PCInfo info, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginlogPCInfo(info, callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        bool logStartupAppsServicesSoap.EndlogPCInfo(System.IAsyncResult result) {
            return base.Channel.EndlogPCInfo(result);
        }
        
        private System.IAsyncResult OnBeginlogPCInfo(object[] inValues, System.AsyncCallback callback, object asyncState) {
            PCInfo info = ((PCInfo)(inValues[0]));
            return ((logStartupAppsServicesSoap)(this)).BeginlogPCInfo(info, callback, asyncState);
        }
        
        private object[] OnEndlogPCInfo(System.IAsyncResult result) {
            bool retVal = ((logStartupAppsServicesSoap)(this)).EndlogPCInfo(result);
            return new object[] {
                    retVal};
        }
        
        private void OnlogPCInfoCompleted(object state) {
            if ((this.logPCInfoCompleted != null)) {
                System.ServiceModel.ClientBase<logStartupAppsServicesSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<logStartupAppsServicesSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.logPCInfoCompleted(this, new logPCInfoCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void logPCInfoAsync(PCInfo info) {
            this.logPCInfoAsync(info, null);
        }
        
        /// <remarks/>
        public void logPCInfoAsync(PCInfo info, object userState) {
            if ((this.onBeginlogPCInfoDelegate == null)) {
                this.onBeginlogPCInfoDelegate = new System.ServiceModel.ClientBase<logStartupAppsServicesSoap>.BeginOperationDelegate(this.OnBeginlogPCInfo);
            }
            if ((this.onEndlogPCInfoDelegate == null)) {
                this.onEndlogPCInfoDelegate = new System.ServiceModel.ClientBase<logStartupAppsServicesSoap>.EndOperationDelegate(this.OnEndlogPCInfo);
            }
            if ((this.onlogPCInfoCompletedDelegate == null)) {
                this.onlogPCInfoCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnlogPCInfoCompleted);
            }
            base.InvokeAsync(this.onBeginlogPCInfoDelegate, new object[] {
                        info}, this.onEndlogPCInfoDelegate, this.onlogPCInfoCompletedDelegate, userState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult logStartupAppsServicesSoap.BeginlogDriveInfos(DriveInfo[] driveInfos, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginlogDriveInfos(driveInfos, callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        int logStartupAppsServicesSoap.EndlogDriveInfos(System.IAsyncResult result) {
            return base.Channel.EndlogDriveInfos(result);
        }
        
        private System.IAsyncResult OnBeginlogDriveInfos(object[] inValues, System.AsyncCallback callback, object asyncState) {
            DriveInfo[] driveInfos = ((DriveInfo[])(inValues[0]));
            return ((logStartupAppsServicesSoap)(this)).BeginlogDriveInfos(driveInfos, callback, asyncState);
        }
        
        private object[] OnEndlogDriveInfos(System.IAsyncResult result) {
            int retVal = ((logStartupAppsServicesSoap)(this)).EndlogDriveInfos(result);
            return new object[] {
                    retVal};
        }
        
        private void OnlogDriveInfosCompleted(object state) {
            if ((this.logDriveInfosCompleted != null)) {
                System.ServiceModel.ClientBase<logStartupAppsServicesSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<logStartupAppsServicesSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.logDriveInfosCompleted(this, new logDriveInfosCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void logDriveInfosAsync(DriveInfo[] driveInfos) {
            this.logDriveInfosAsync(driveInfos, null);
        }
        
        /// <remarks/>
        public void logDriveInfosAsync(DriveInfo[] driveInfos, object userState) {
            if ((this.onBeginlogDriveInfosDelegate == null)) {
                this.onBeginlogDriveInfosDelegate = new System.ServiceModel.ClientBase<logStartupAppsServicesSoap>.BeginOperationDelegate(this.OnBeginlogDriveInfos);
            }
            if ((this.onEndlogDriveInfosDelegate == null)) {
                this.onEndlogDriveInfosDelegate = new System.ServiceModel.ClientBase<logStartupAppsServicesSoap>.EndOperationDelegate(this.OnEndlogDriveInfos);
            }
            if ((this.onlogDriveInfosCompletedDelegate == null)) {
                this.onlogDriveInfosCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnlogDriveInfosCompleted);
            }
            base.InvokeAsync(this.onBeginlogDriveInfosDelegate, new object[] {
                        driveInfos}, this.onEndlogDriveInfosDelegate, this.onlogDriveInfosCompletedDelegate, userState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult logStartupAppsServicesSoap.BeginlogBoottimeInfos(string uniqueID, BoottimeInfo[] boottimeInfos, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginlogBoottimeInfos(uniqueID, boottimeInfos, callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        bool logStartupAppsServicesSoap.EndlogBoottimeInfos(System.IAsyncResult result) {
            return base.Channel.EndlogBoottimeInfos(result);
        }
        
        private System.IAsyncResult OnBeginlogBoottimeInfos(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string uniqueID = ((string)(inValues[0]));
            BoottimeInfo[] boottimeInfos = ((BoottimeInfo[])(inValues[1]));
            return ((logStartupAppsServicesSoap)(this)).BeginlogBoottimeInfos(uniqueID, boottimeInfos, callback, asyncState);
        }
        
        private object[] OnEndlogBoottimeInfos(System.IAsyncResult result) {
            bool retVal = ((logStartupAppsServicesSoap)(this)).EndlogBoottimeInfos(result);
            return new object[] {
                    retVal};
        }
        
        private void OnlogBoottimeInfosCompleted(object state) {
            if ((this.logBoottimeInfosCompleted != null)) {
                System.ServiceModel.ClientBase<logStartupAppsServicesSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<logStartupAppsServicesSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.logBoottimeInfosCompleted(this, new logBoottimeInfosCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void logBoottimeInfosAsync(string uniqueID, BoottimeInfo[] boottimeInfos) {
            this.logBoottimeInfosAsync(uniqueID, boottimeInfos, null);
        }
        
        /// <remarks/>
        public void logBoottimeInfosAsync(string uniqueID, BoottimeInfo[] boottimeInfos, object userState) {
            if ((this.onBeginlogBoottimeInfosDelegate == null)) {
                this.onBeginlogBoottimeInfosDelegate = new System.ServiceModel.ClientBase<logStartupAppsServicesSoap>.BeginOperationDelegate(this.OnBeginlogBoottimeInfos);
            }
            if ((this.onEndlogBoottimeInfosDelegate == null)) {
                this.onEndlogBoottimeInfosDelegate = new System.ServiceModel.ClientBase<logStartupAppsServicesSoap>.EndOperationDelegate(this.OnEndlogBoottimeInfos);
            }
            if ((this.onlogBoottimeInfosCompletedDelegate == null)) {
                this.onlogBoottimeInfosCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnlogBoottimeInfosCompleted);
            }
            base.InvokeAsync(this.onBeginlogBoottimeInfosDelegate, new object[] {
                        uniqueID,
                        boottimeInfos}, this.onEndlogBoottimeInfosDelegate, this.onlogBoottimeInfosCompletedDelegate, userState);
        }
        
        private System.IAsyncResult OnBeginOpen(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return ((System.ServiceModel.ICommunicationObject)(this)).BeginOpen(callback, asyncState);
        }
        
        private object[] OnEndOpen(System.IAsyncResult result) {
            ((System.ServiceModel.ICommunicationObject)(this)).EndOpen(result);
            return null;
        }
        
        private void OnOpenCompleted(object state) {
            if ((this.OpenCompleted != null)) {
                System.ServiceModel.ClientBase<logStartupAppsServicesSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<logStartupAppsServicesSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.OpenCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void OpenAsync() {
            this.OpenAsync(null);
        }
        
        /// <remarks/>
        public void OpenAsync(object userState) {
            if ((this.onBeginOpenDelegate == null)) {
                this.onBeginOpenDelegate = new System.ServiceModel.ClientBase<logStartupAppsServicesSoap>.BeginOperationDelegate(this.OnBeginOpen);
            }
            if ((this.onEndOpenDelegate == null)) {
                this.onEndOpenDelegate = new System.ServiceModel.ClientBase<logStartupAppsServicesSoap>.EndOperationDelegate(this.OnEndOpen);
            }
            if ((this.onOpenCompletedDelegate == null)) {
                this.onOpenCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnOpenCompleted);
            }
            base.InvokeAsync(this.onBeginOpenDelegate, null, this.onEndOpenDelegate, this.onOpenCompletedDelegate, userState);
        }
        
        private System.IAsyncResult OnBeginClose(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return ((System.ServiceModel.ICommunicationObject)(this)).BeginClose(callback, asyncState);
        }
        
        private object[] OnEndClose(System.IAsyncResult result) {
            ((System.ServiceModel.ICommunicationObject)(this)).EndClose(result);
            return null;
        }
        
        private void OnCloseCompleted(object state) {
            if ((this.CloseCompleted != null)) {
                System.ServiceModel.ClientBase<logStartupAppsServicesSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<logStartupAppsServicesSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.CloseCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void CloseAsync() {
            this.CloseAsync(null);
        }
        
        /// <remarks/>
        public void CloseAsync(object userState) {
            if ((this.onBeginCloseDelegate == null)) {
                this.onBeginCloseDelegate = new System.ServiceModel.ClientBase<logStartupAppsServicesSoap>.BeginOperationDelegate(this.OnBeginClose);
            }
            if ((this.onEndCloseDelegate == null)) {
                this.onEndCloseDelegate = new System.ServiceModel.ClientBase<logStartupAppsServicesSoap>.EndOperationDelegate(this.OnEndClose);
            }
            if ((this.onCloseCompletedDelegate == null)) {
                this.onCloseCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnCloseCompleted);
            }
            base.InvokeAsync(this.onBeginCloseDelegate, null, this.onEndCloseDelegate, this.onCloseCompletedDelegate, userState);
        }
        
        protected override logStartupAppsServicesSoap CreateChannel() {
            return new logStartupAppsServicesSoapClientChannel(this);
        }
        
        private class logStartupAppsServicesSoapClientChannel : System.ServiceModel.ClientBase<logStartupAppsServicesSoap>.ChannelBase<logStartupAppsServicesSoap>, logStartupAppsServicesSoap {
            
            public logStartupAppsServicesSoapClientChannel(System.ServiceModel.ClientBase<logStartupAppsServicesSoap> client) : 
                    base(client) {
            }
            
            public System.IAsyncResult BeginlogStartupAppsServicesToDB(StartupApp[] apps, string[] @params, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[2];
                _args[0] = apps;
                _args[1] = @params;
                System.IAsyncResult _result = base.BeginInvoke("logStartupAppsServicesToDB", _args, callback, asyncState);
                return _result;
            }
            
            public bool EndlogStartupAppsServicesToDB(System.IAsyncResult result) {
                object[] _args = new object[0];
                bool _result = ((bool)(base.EndInvoke("logStartupAppsServicesToDB", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginlogStartupAppsServicesToDB2(StartupApp[] apps, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = apps;
                System.IAsyncResult _result = base.BeginInvoke("logStartupAppsServicesToDB2", _args, callback, asyncState);
                return _result;
            }
            
            public StartupAppResult[] EndlogStartupAppsServicesToDB2(System.IAsyncResult result) {
                object[] _args = new object[0];
                StartupAppResult[] _result = ((StartupAppResult[])(base.EndInvoke("logStartupAppsServicesToDB2", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginlogStartupAppsServicesActions(StartupAppAction[] apps, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = apps;
                System.IAsyncResult _result = base.BeginInvoke("logStartupAppsServicesActions", _args, callback, asyncState);
                return _result;
            }
            
            public bool EndlogStartupAppsServicesActions(System.IAsyncResult result) {
                object[] _args = new object[0];
                bool _result = ((bool)(base.EndInvoke("logStartupAppsServicesActions", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginGetStartupAppsActionInfos(string[] appHashes, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = appHashes;
                System.IAsyncResult _result = base.BeginInvoke("GetStartupAppsActionInfos", _args, callback, asyncState);
                return _result;
            }
            
            public StartupAppActionInfo[] EndGetStartupAppsActionInfos(System.IAsyncResult result) {
                object[] _args = new object[0];
                StartupAppActionInfo[] _result = ((StartupAppActionInfo[])(base.EndInvoke("GetStartupAppsActionInfos", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginGetStartupAppsActionDetails(string[] appHashes, string language, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[2];
                _args[0] = appHashes;
                _args[1] = language;
                System.IAsyncResult _result = base.BeginInvoke("GetStartupAppsActionDetails", _args, callback, asyncState);
                return _result;
            }
            
            public StartupAppActionDetail[] EndGetStartupAppsActionDetails(System.IAsyncResult result) {
                object[] _args = new object[0];
                StartupAppActionDetail[] _result = ((StartupAppActionDetail[])(base.EndInvoke("GetStartupAppsActionDetails", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginlogBackgroundAppsToDB(BackgroundApp[] apps, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = apps;
                System.IAsyncResult _result = base.BeginInvoke("logBackgroundAppsToDB", _args, callback, asyncState);
                return _result;
            }
            
            public BackgroundAppResult[] EndlogBackgroundAppsToDB(System.IAsyncResult result) {
                object[] _args = new object[0];
                BackgroundAppResult[] _result = ((BackgroundAppResult[])(base.EndInvoke("logBackgroundAppsToDB", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginlogBackgroundAppsActions(BackgroundAppAction[] apps, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = apps;
                System.IAsyncResult _result = base.BeginInvoke("logBackgroundAppsActions", _args, callback, asyncState);
                return _result;
            }
            
            public bool EndlogBackgroundAppsActions(System.IAsyncResult result) {
                object[] _args = new object[0];
                bool _result = ((bool)(base.EndInvoke("logBackgroundAppsActions", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginGetBackgroundAppsActionInfos(string[] appHashes, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = appHashes;
                System.IAsyncResult _result = base.BeginInvoke("GetBackgroundAppsActionInfos", _args, callback, asyncState);
                return _result;
            }
            
            public BackgroundAppActionInfo[] EndGetBackgroundAppsActionInfos(System.IAsyncResult result) {
                object[] _args = new object[0];
                BackgroundAppActionInfo[] _result = ((BackgroundAppActionInfo[])(base.EndInvoke("GetBackgroundAppsActionInfos", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginlogPCInfo(PCInfo info, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = info;
                System.IAsyncResult _result = base.BeginInvoke("logPCInfo", _args, callback, asyncState);
                return _result;
            }
            
            public bool EndlogPCInfo(System.IAsyncResult result) {
                object[] _args = new object[0];
                bool _result = ((bool)(base.EndInvoke("logPCInfo", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginlogDriveInfos(DriveInfo[] driveInfos, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = driveInfos;
                System.IAsyncResult _result = base.BeginInvoke("logDriveInfos", _args, callback, asyncState);
                return _result;
            }
            
            public int EndlogDriveInfos(System.IAsyncResult result) {
                object[] _args = new object[0];
                int _result = ((int)(base.EndInvoke("logDriveInfos", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginlogBoottimeInfos(string uniqueID, BoottimeInfo[] boottimeInfos, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[2];
                _args[0] = uniqueID;
                _args[1] = boottimeInfos;
                System.IAsyncResult _result = base.BeginInvoke("logBoottimeInfos", _args, callback, asyncState);
                return _result;
            }
            
            public bool EndlogBoottimeInfos(System.IAsyncResult result) {
                object[] _args = new object[0];
                bool _result = ((bool)(base.EndInvoke("logBoottimeInfos", _args, result)));
                return _result;
            }
        }
    }
}
