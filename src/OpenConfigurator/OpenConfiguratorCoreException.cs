namespace MelnoRio.Powerlink.OpenConfigurator
{

    /// <summary>Exception that is used to expose errors from the underlying C++ openCONFIGURATOR to the C# world</summary>
    public class OpenConfiguratorCoreException : System.Exception
    {
        /// <summary>Creates a new exception without a custom error message</summary>
        public OpenConfiguratorCoreException() { }

        /// <summary>Creates a new exception holding 
        /// a manually added error string.</summary>
        /// <param name="message">A custom user defined error message</param>
        public OpenConfiguratorCoreException(string message) : base(message) { }

        /// <summary>Creates a new exception holding 
        /// a manually added error string.</summary>
        /// <param name="message">A custom user defined error message</param>
        /// <param name="innerException">A inner exception with enhanced error information</param>
        public OpenConfiguratorCoreException(string message, System.Exception innerException) : base(message, innerException) { }

        /// <summary>Copies an existing exception. This method is only for internal use</summary>
        /// <param name="info">System specific exception information</param>
        /// <param name="context">System specific exception context information</param>
        protected OpenConfiguratorCoreException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }
}
