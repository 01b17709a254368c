namespace MelnoRio.Powerlink.OpenConfigurator
{
    /// <summary>
    /// Object dictionary sections by index: communication 0x1000-0x1FFF, manufacturer specific
    /// 0x2000-0x5FFF, standardised device 0x6000-0x9FFF, standardised interface 0xA000-0xBFFF.
    /// </summary>
    internal enum ODSection
    {
        CommunicationPA,
        ManufacturerSpecificPA,
        StandardisedDevicePA,
        StandardisedInterfacePA,
        All
    }
}
