namespace Powerlink_MainImport {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.ethernet-powerlink.org")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.ethernet-powerlink.org", IsNullable=false)]
    public class rangeList {
        
        private range[] rangeField;
        
        [System.Xml.Serialization.XmlElementAttribute("range")]
        public range[] range {
            get {
                return this.rangeField;
            }
            set {
                this.rangeField = value;
            }
        }
    }
}
