/*
 * Module types of the connectors that the system interface tells apart. The modular head's
 * connector for its modules carries both the multiple-devices flag and the child nodes.
 */
namespace MelnoRio.Powerlink
{
    public static class GenericProperties
    {
        public enum ModuleTypes
        {
            TypePowerlinkMaster = 40000,
            TypePowerlinkSlave = 55555,
            TypeModular = 55556,
            TypeMultipleDevicesAllowedByParent = 55557,
            TypeMultiplexedSlave = 55557
        }
    }
}
