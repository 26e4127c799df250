namespace PCSpeedUpFree.LogError {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface logErrorSoapChannel : PCSpeedUpFree.LogError.logErrorSoap, System.ServiceModel.IClientChannel {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class logErrorCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal logErrorCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public int Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[0]));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class logError2CompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal logError2CompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public int Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[0]));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class logError3CompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal logError3CompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public int Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[0]));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class logErrorSoapClient : System.ServiceModel.ClientBase<PCSpeedUpFree.LogError.logErrorSoap>, PCSpeedUpFree.LogError.logErrorSoap {
        
        private BeginOperationDelegate onBeginlogErrorDelegate;
        
        private EndOperationDelegate onEndlogErrorDelegate;
        
        private System.Threading.SendOrPostCallback onlogErrorCompletedDelegate;
        
        private BeginOperationDelegate onBeginlogError2Delegate;
        
        private EndOperationDelegate onEndlogError2Delegate;
        
        private System.Threading.SendOrPostCallback onlogError2CompletedDelegate;
        
        private BeginOperationDelegate onBeginlogError3Delegate;
        
        private EndOperationDelegate onEndlogError3Delegate;
        
        private System.Threading.SendOrPostCallback onlogError3CompletedDelegate;
        
        private BeginOperationDelegate onBeginOpenDelegate;
        
        private EndOperationDelegate onEndOpenDelegate;
        
        private System.Threading.SendOrPostCallback onOpenCompletedDelegate;
        
        private BeginOperationDelegate onBeginCloseDelegate;
        
        private EndOperationDelegate onEndCloseDelegate;
        
        private System.Threading.SendOrPostCallback onCloseCompletedDelegate;
        
        public logErrorSoapClient() : 
                base(new System.ServiceModel.BasicHttpBinding(), new System.ServiceModel.EndpointAddress(PCSpeedUp.Misc.ConfigurationManager.AppSettings["LogErrorServiceUrl"])) {
        }
        
        public logErrorSoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public logErrorSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public logErrorSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public logErrorSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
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
                    throw new System.InvalidOperationException("Unable to set the CookieContainer. Please make sure the binding contains an HttpC" +
                            "ookieContainerBindingElement.");
                }
            }
        }
        
        public event System.EventHandler<PCSpeedUpFree.LogError.logErrorCompletedEventArgs> logErrorCompleted;
        
        public event System.EventHandler<PCSpeedUpFree.LogError.logError2CompletedEventArgs> logError2Completed;
        
        public event System.EventHandler<PCSpeedUpFree.LogError.logError3CompletedEventArgs> logError3Completed;
        
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> OpenCompleted;
        
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> CloseCompleted;
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult PCSpeedUpFree.LogError.logErrorSoap.BeginlogError(string errorMessage, string uniqueID, string clientInfo, string userMessage, int severity, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginlogError(errorMessage, uniqueID, clientInfo, userMessage, severity, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        int PCSpeedUpFree.LogError.logErrorSoap.EndlogError(System.IAsyncResult result) {
            return base.Channel.EndlogError(result);
        }
        
        private System.IAsyncResult OnBeginlogError(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string errorMessage = ((string)(inValues[0]));
            string uniqueID = ((string)(inValues[1]));
            string clientInfo = ((string)(inValues[2]));
            string userMessage = ((string)(inValues[3]));
            int severity = ((int)(inValues[4]));
            return ((PCSpeedUpFree.LogError.logErrorSoap)(this)).BeginlogError(errorMessage, uniqueID, clientInfo, userMessage, severity, callback, asyncState);
        }
        
        private object[] OnEndlogError(System.IAsyncResult result) {
            int retVal = ((PCSpeedUpFree.LogError.logErrorSoap)(this)).EndlogError(result);
            return new object[] {
                    retVal};
        }
        
        private void OnlogErrorCompleted(object state) {
            if ((this.logErrorCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.logErrorCompleted(this, new logErrorCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void logErrorAsync(string errorMessage, string uniqueID, string clientInfo, string userMessage, int severity) {
            this.logErrorAsync(errorMessage, uniqueID, clientInfo, userMessage, severity, null);
        }
        
        public void logErrorAsync(string errorMessage, string uniqueID, string clientInfo, string userMessage, int severity, object userState) {
            if ((this.onBeginlogErrorDelegate == null)) {
                this.onBeginlogErrorDelegate = new BeginOperationDelegate(this.OnBeginlogError);
            }
            if ((this.onEndlogErrorDelegate == null)) {
                this.onEndlogErrorDelegate = new EndOperationDelegate(this.OnEndlogError);
            }
            if ((this.onlogErrorCompletedDelegate == null)) {
                this.onlogErrorCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnlogErrorCompleted);
            }
            base.InvokeAsync(this.onBeginlogErrorDelegate, new object[] {
                        errorMessage,
                        uniqueID,
                        clientInfo,
                        userMessage,
                        severity}, this.onEndlogErrorDelegate, this.onlogErrorCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult PCSpeedUpFree.LogError.logErrorSoap.BeginlogError2(string errorMessage, string uniqueID, string clientInfo, string userMessage, int severity, int productID, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginlogError2(errorMessage, uniqueID, clientInfo, userMessage, severity, productID, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        int PCSpeedUpFree.LogError.logErrorSoap.EndlogError2(System.IAsyncResult result) {
            return base.Channel.EndlogError2(result);
        }
        
        private System.IAsyncResult OnBeginlogError2(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string errorMessage = ((string)(inValues[0]));
            string uniqueID = ((string)(inValues[1]));
            string clientInfo = ((string)(inValues[2]));
            string userMessage = ((string)(inValues[3]));
            int severity = ((int)(inValues[4]));
            int productID = ((int)(inValues[5]));
            return ((PCSpeedUpFree.LogError.logErrorSoap)(this)).BeginlogError2(errorMessage, uniqueID, clientInfo, userMessage, severity, productID, callback, asyncState);
        }
        
        private object[] OnEndlogError2(System.IAsyncResult result) {
            int retVal = ((PCSpeedUpFree.LogError.logErrorSoap)(this)).EndlogError2(result);
            return new object[] {
                    retVal};
        }
        
        private void OnlogError2Completed(object state) {
            if ((this.logError2Completed != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.logError2Completed(this, new logError2CompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void logError2Async(string errorMessage, string uniqueID, string clientInfo, string userMessage, int severity, int productID) {
            this.logError2Async(errorMessage, uniqueID, clientInfo, userMessage, severity, productID, null);
        }
        
        public void logError2Async(string errorMessage, string uniqueID, string clientInfo, string userMessage, int severity, int productID, object userState) {
            if ((this.onBeginlogError2Delegate == null)) {
                this.onBeginlogError2Delegate = new BeginOperationDelegate(this.OnBeginlogError2);
            }
            if ((this.onEndlogError2Delegate == null)) {
                this.onEndlogError2Delegate = new EndOperationDelegate(this.OnEndlogError2);
            }
            if ((this.onlogError2CompletedDelegate == null)) {
                this.onlogError2CompletedDelegate = new System.Threading.SendOrPostCallback(this.OnlogError2Completed);
            }
            base.InvokeAsync(this.onBeginlogError2Delegate, new object[] {
                        errorMessage,
                        uniqueID,
                        clientInfo,
                        userMessage,
                        severity,
                        productID}, this.onEndlogError2Delegate, this.onlogError2CompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult PCSpeedUpFree.LogError.logErrorSoap.BeginlogError3(string errorMessage, string uniqueID, string clientInfo, string userMessage, int severity, int productID, int count, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginlogError3(errorMessage, uniqueID, clientInfo, userMessage, severity, productID, count, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        int PCSpeedUpFree.LogError.logErrorSoap.EndlogError3(System.IAsyncResult result) {
            return base.Channel.EndlogError3(result);
        }
        
        private System.IAsyncResult OnBeginlogError3(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string errorMessage = ((string)(inValues[0]));
            string uniqueID = ((string)(inValues[1]));
            string clientInfo = ((string)(inValues[2]));
            string userMessage = ((string)(inValues[3]));
            int severity = ((int)(inValues[4]));
            int productID = ((int)(inValues[5]));
            int count = ((int)(inValues[6]));
            return ((PCSpeedUpFree.LogError.logErrorSoap)(this)).BeginlogError3(errorMessage, uniqueID, clientInfo, userMessage, severity, productID, count, callback, asyncState);
        }
        
        private object[] OnEndlogError3(System.IAsyncResult result) {
            int retVal = ((PCSpeedUpFree.LogError.logErrorSoap)(this)).EndlogError3(result);
            return new object[] {
                    retVal};
        }
        
        private void OnlogError3Completed(object state) {
            if ((this.logError3Completed != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.logError3Completed(this, new logError3CompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void logError3Async(string errorMessage, string uniqueID, string clientInfo, string userMessage, int severity, int productID, int count) {
            this.logError3Async(errorMessage, uniqueID, clientInfo, userMessage, severity, productID, count, null);
        }
        
        public void logError3Async(string errorMessage, string uniqueID, string clientInfo, string userMessage, int severity, int productID, int count, object userState) {
            if ((this.onBeginlogError3Delegate == null)) {
                this.onBeginlogError3Delegate = new BeginOperationDelegate(this.OnBeginlogError3);
            }
            if ((this.onEndlogError3Delegate == null)) {
                this.onEndlogError3Delegate = new EndOperationDelegate(this.OnEndlogError3);
            }
            if ((this.onlogError3CompletedDelegate == null)) {
                this.onlogError3CompletedDelegate = new System.Threading.SendOrPostCallback(this.OnlogError3Completed);
            }
            base.InvokeAsync(this.onBeginlogError3Delegate, new object[] {
                        errorMessage,
                        uniqueID,
                        clientInfo,
                        userMessage,
                        severity,
                        productID,
                        count}, this.onEndlogError3Delegate, this.onlogError3CompletedDelegate, userState);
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
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.OpenCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void OpenAsync() {
            this.OpenAsync(null);
        }
        
        public void OpenAsync(object userState) {
            if ((this.onBeginOpenDelegate == null)) {
                this.onBeginOpenDelegate = new BeginOperationDelegate(this.OnBeginOpen);
            }
            if ((this.onEndOpenDelegate == null)) {
                this.onEndOpenDelegate = new EndOperationDelegate(this.OnEndOpen);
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
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.CloseCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void CloseAsync() {
            this.CloseAsync(null);
        }
        
        public void CloseAsync(object userState) {
            if ((this.onBeginCloseDelegate == null)) {
                this.onBeginCloseDelegate = new BeginOperationDelegate(this.OnBeginClose);
            }
            if ((this.onEndCloseDelegate == null)) {
                this.onEndCloseDelegate = new EndOperationDelegate(this.OnEndClose);
            }
            if ((this.onCloseCompletedDelegate == null)) {
                this.onCloseCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnCloseCompleted);
            }
            base.InvokeAsync(this.onBeginCloseDelegate, null, this.onEndCloseDelegate, this.onCloseCompletedDelegate, userState);
        }
        
        protected override PCSpeedUpFree.LogError.logErrorSoap CreateChannel() {
            return new logErrorSoapClientChannel(this);
        }
        
        private class logErrorSoapClientChannel : ChannelBase<PCSpeedUpFree.LogError.logErrorSoap>, PCSpeedUpFree.LogError.logErrorSoap {
            
            public logErrorSoapClientChannel(System.ServiceModel.ClientBase<PCSpeedUpFree.LogError.logErrorSoap> client) : 
                    base(client) {
            }
            
            public System.IAsyncResult BeginlogError(string errorMessage, string uniqueID, string clientInfo, string userMessage, int severity, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[5];
                _args[0] = errorMessage;
                _args[1] = uniqueID;
                _args[2] = clientInfo;
                _args[3] = userMessage;
                _args[4] = severity;
                System.IAsyncResult _result = base.BeginInvoke("logError", _args, callback, asyncState);
                return _result;
            }
            
            public int EndlogError(System.IAsyncResult result) {
                object[] _args = new object[0];
                int _result = ((int)(base.EndInvoke("logError", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginlogError2(string errorMessage, string uniqueID, string clientInfo, string userMessage, int severity, int productID, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[6];
                _args[0] = errorMessage;
                _args[1] = uniqueID;
                _args[2] = clientInfo;
                _args[3] = userMessage;
                _args[4] = severity;
                _args[5] = productID;
                System.IAsyncResult _result = base.BeginInvoke("logError2", _args, callback, asyncState);
                return _result;
            }
            
            public int EndlogError2(System.IAsyncResult result) {
                object[] _args = new object[0];
                int _result = ((int)(base.EndInvoke("logError2", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginlogError3(string errorMessage, string uniqueID, string clientInfo, string userMessage, int severity, int productID, int count, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[7];
                _args[0] = errorMessage;
                _args[1] = uniqueID;
                _args[2] = clientInfo;
                _args[3] = userMessage;
                _args[4] = severity;
                _args[5] = productID;
                _args[6] = count;
                System.IAsyncResult _result = base.BeginInvoke("logError3", _args, callback, asyncState);
                return _result;
            }
            
            public int EndlogError3(System.IAsyncResult result) {
                object[] _args = new object[0];
                int _result = ((int)(base.EndInvoke("logError3", _args, result)));
                return _result;
            }
        }
    }
}
