using System;
namespace MelnoRio.Powerlink.OpenConfigurator
{
    /// <summary>
    /// Defines the <see cref="ConstantsPLCommon" />
    /// </summary>
    internal static class ConstantsPLCommon
    {
        /// <summary>
        /// Defines the PL_TYPE
        /// this section will context copy from methods for dynamical creating xml resource
        /// </summary>
        internal static int PL_TYPE = 55555;

        /// <summary>
        /// Defines the CHILD_TYPE
        /// Dummy type for creating childs
        /// </summary>
        internal static int CHILD_TYPE = 55556;

        /// <summary>
        /// Defines the CHILD_PARENTCONNECTOR_TYPE
        /// Dummy type to create for only parent connectors
        /// </summary>
        internal static int CHILD_PARENTCONNECTOR_TYPE = 55600;

        /// <summary>
        /// Defines the PARENT_CONFIGURATION
        /// dummy type to create for only parent configurations e.g. Object dictionary
        /// </summary>
        internal static int PARENT_CONFIGURATION = 55800;
    }
}
