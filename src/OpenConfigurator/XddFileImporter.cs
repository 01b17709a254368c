/*
 * Deserializes a POWERLINK XDD or XDC XML stream into a profile container. It stamps each profile
 * body with the stream's file name and keeps a wrapper whose class depends on the kind of
 * POWERLINK profile body found. GetObjectList reads the object dictionary through that stored
 * wrapper, so ReadXDDXDCToWrapper must succeed first.
 */
namespace MelnoRio.Powerlink.OpenConfigurator
{
    using System;
    using System.IO;
    using System.Xml;
    using System.Xml.Serialization;

    #region usings
    using Powerlink_MainImport;
    using System.Collections.Generic;
    using MelnoRio.Powerlink.Properties;
    #endregion

    public class XddFileImporter
    {
        #region << fields >>

        /// <summary>
        /// Null until a read succeeds. Each successful read replaces it.
        /// </summary>
        internal ISO15745ProfileContainerWrapper wrapper;

        #endregion

        #region << methods >>

        /// <summary>
        /// Uses the first profile whose body is a plain, modular child or modular head POWERLINK
        /// body, checked in that order for each profile. The whole container, not just that
        /// profile, goes to the wrapper. If no profile matches, it throws with the resource
        /// message.
        /// </summary>
        private ISO15745ProfileContainerWrapper GetPowerLinkContainerWrapper(ISO15745ProfileContainer container)
        {
            if (container == null)
            {
                throw new System.ArgumentNullException("container == null");
            }

            foreach (var profile in container.ISO15745Profile)
            {
                if (typeof(ProfileBody_CommunicationNetwork_Powerlink).IsAssignableFrom(profile.ProfileBody.GetType()))
                {
                    return new ISO15745ProfileContainerWrapper(container);
                }
                else if (typeof(ProfileBody_CommunicationNetwork_Powerlink_Modular_Child).IsAssignableFrom(profile.ProfileBody.GetType()))
                {
                    return new ISO15745ProfileContainerModularChildWrapper(container);
                }
                else if (typeof(ProfileBody_CommunicationNetwork_Powerlink_Modular_Head).IsAssignableFrom(profile.ProfileBody.GetType()))
                {
                    return new ISO15745ProfileContainerModularHeadWrapper(container);
                }
            }
            throw new Exception(Resources.CommunicationProfileNotFound);
        }

        /// <summary>
        /// Read and initialize the wrapper from the
        /// XDDXDC.
        /// </summary>
        /// <param name="fileStream">Stream holding the XML file</param>
        /// <param name="streamName">Name of the stream</param>
        /// <returns>True, if XDDXDC successfully read; False otherwise</returns>
        /// <exception>Exception is thrown, if the XML file could not be read
        /// through the deserialization process.</exception>
        public bool ReadXDDXDCToWrapper(Stream fileStream, string streamName)
        {

            // Rewinds so parsing starts at the beginning even if the stream was read before.
            // Setting Position throws on a stream that cannot seek.
            fileStream.Position = 0;
            try
            {
                var ser = new XmlSerializer(typeof(ISO15745ProfileContainer));
                XmlReaderSettings settings = new XmlReaderSettings();
                // DTDs are skipped and no resolver is set, so no external resources are fetched
                // while parsing.
                settings.DtdProcessing = DtdProcessing.Ignore;
                settings.XmlResolver = null;

                ISO15745ProfileContainer container;
                using (XmlReader reader = XmlReader.Create(fileStream, settings))
                {
                    // The as-cast yields null when the result is not a container, and the method
                    // then returns false.
                    container = ser.Deserialize(reader) as ISO15745ProfileContainer;
                }

                if (container == null)
                {
                    return false;
                }

                // Each profile body records only the file name part of streamName, so
                // "dir/device.xdd" becomes "device.xdd".
                foreach (var profile in container.ISO15745Profile)
                    profile.ProfileBody.fileName = Path.GetFileName(streamName);
                this.wrapper = GetPowerLinkContainerWrapper(container);

                return true;
            }
            catch (Exception)
            {
                // Exceptions from deserialization or from wrapper selection reach the caller
                // unchanged.
                throw;
            }
        }

        /// <summary>
        /// Copies every object dictionary entry of the current wrapper into a new list. If no read
        /// has succeeded yet, wrapper is null and this throws.
        /// </summary>
        public List<t_Object> GetObjectList()
        {
            try
            {
                List<t_Object> list = new List<t_Object>();
                list.AddRange(this.wrapper.GetOdListParamData(ODSection.All));
                return list;
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion

    }
}
