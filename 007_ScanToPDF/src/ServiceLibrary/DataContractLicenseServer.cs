using System.CodeDom.Compiler;
using System.Runtime.Serialization;


namespace ServiceLibrary {
    [System.Runtime.Serialization.DataContractAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    public class DataContractLicenseServer : object, System.Runtime.Serialization.IExtensibleDataObject
    {
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string ResultCodeField;
        
        private int ResultVersionField;
        
        private string ResultInfoField;

        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ResultCode {
            get {
                return this.ResultCodeField;
            }
            set {
                this.ResultCodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ResultVersion {
            get {
                return this.ResultVersionField;
            }
            set {
                this.ResultVersionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ResultInfo {
            get {
                return this.ResultInfoField;
            }
            set {
                this.ResultInfoField = value;
            }
        }
    }
}
