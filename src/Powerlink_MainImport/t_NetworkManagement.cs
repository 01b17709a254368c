namespace Powerlink_MainImport
{
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.ethernet-powerlink.org")]
    public class t_NetworkManagement
    {
        private t_GeneralFeatures generalFeaturesField;

        private t_MNFeatures mNFeaturesField;

        private t_CNFeatures cNFeaturesField;

        private t_deviceCommissioning deviceCommissioningField;

        private object[] diagnosticField;

        public t_GeneralFeatures GeneralFeatures
        {
            get
            {
                return this.generalFeaturesField;
            }
            set
            {
                this.generalFeaturesField = value;
            }
        }

        public t_MNFeatures MNFeatures
        {
            get
            {
                return this.mNFeaturesField;
            }
            set
            {
                this.mNFeaturesField = value;
            }
        }

        public t_CNFeatures CNFeatures
        {
            get
            {
                return this.cNFeaturesField;
            }
            set
            {
                this.cNFeaturesField = value;
            }
        }

        public t_deviceCommissioning deviceCommissioning
        {
            get
            {
                return this.deviceCommissioningField;
            }
            set
            {
                this.deviceCommissioningField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("ErrorList", typeof(t_DiagnosticErrorList), IsNullable = false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("StaticErrorBitField", typeof(t_DiagnosticStaticErrorBitField), IsNullable = false)]
        public object[] Diagnostic
        {
            get
            {
                return this.diagnosticField;
            }
            set
            {
                this.diagnosticField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.ethernet-powerlink.org")]
    public class t_DiagnosticErrorList
    {
        private ErrorConstant_DataType[] errorField;

        [System.Xml.Serialization.XmlElementAttribute("Error")]
        public ErrorConstant_DataType[] Error
        {
            get
            {
                return this.errorField;
            }
            set
            {
                this.errorField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.ethernet-powerlink.org")]
    public class t_DiagnosticStaticErrorBitField
    {
        private ErrorBit_DataType[] errorBitField;

        [System.Xml.Serialization.XmlElementAttribute("ErrorBit")]
        public ErrorBit_DataType[] ErrorBit
        {
            get
            {
                return this.errorBitField;
            }
            set
            {
                this.errorBitField = value;
            }
        }
    }
}
