namespace MelnoRio.Powerlink.OpenConfigurator
{
    using System;
    using System.ComponentModel;

    [Localizable(false)]
    public class DataTypes
    {
        /// <summary>
        /// Mappings for powerlink datatype to IEC datatype
        /// </summary>
        /// <param name="powerlinkType">The hex number of the type as string</param>
        /// <param name="iecType">Name of the type in IEC and oc</param>
        /// <param name="numberOfBits">Number of bits of the type</param>
        public DataTypes(string powerlinkType, string iecType, UInt32 numberOfBits = 0)
        {
            this.IecType = iecType;
            this.PowerlinkType = powerlinkType;
            this.NumberOfBits = numberOfBits;
        }

        public string IecType { get; private set; }

        public string PowerlinkType { get; private set; }

        public UInt32 NumberOfBits { get; private set; }
    }
}
