#pragma warning disable 1591

namespace PCSpeedUpFree.LogStartupApplicationsServices {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class StartupApp : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string companyNameField;
        
        private string productNameField;
        
        private string productVersionField;
        
        private int fileLengthField;
        
        private string fileHashField;
        
        private string fileVersionField;
        
        private string fileDescriptionField;
        
        private string commandLineField;
        
        private bool isServiceField;
        
        private string languageField;

        private string installPathField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string companyName {
            get {
                return this.companyNameField;
            }
            set {
                this.companyNameField = value;
                this.RaisePropertyChanged("companyName");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string productName {
            get {
                return this.productNameField;
            }
            set {
                this.productNameField = value;
                this.RaisePropertyChanged("productName");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string productVersion {
            get {
                return this.productVersionField;
            }
            set {
                this.productVersionField = value;
                this.RaisePropertyChanged("productVersion");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public int fileLength {
            get {
                return this.fileLengthField;
            }
            set {
                this.fileLengthField = value;
                this.RaisePropertyChanged("fileLength");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string fileHash {
            get {
                return this.fileHashField;
            }
            set {
                this.fileHashField = value;
                this.RaisePropertyChanged("fileHash");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public string fileVersion {
            get {
                return this.fileVersionField;
            }
            set {
                this.fileVersionField = value;
                this.RaisePropertyChanged("fileVersion");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public string fileDescription {
            get {
                return this.fileDescriptionField;
            }
            set {
                this.fileDescriptionField = value;
                this.RaisePropertyChanged("fileDescription");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public string commandLine {
            get {
                return this.commandLineField;
            }
            set {
                this.commandLineField = value;
                this.RaisePropertyChanged("commandLine");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public bool isService {
            get {
                return this.isServiceField;
            }
            set {
                this.isServiceField = value;
                this.RaisePropertyChanged("isService");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=9)]
        public string language {
            get {
                return this.languageField;
            }
            set {
                this.languageField = value;
                this.RaisePropertyChanged("language");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=10)]
        public string installPath
        {
            get
            {
                return this.installPathField;
            }
            set
            {
                this.installPathField = value;
                this.RaisePropertyChanged("installPath");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}

#pragma warning restore 1591
