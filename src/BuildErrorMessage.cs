/*
 * Wraps a build error text and the GUID of the object it concerns as an IMessage for the host's
 * message list. Length and positions are fixed at zero, and Severity reports Error whatever value
 * the constructor receives.
 */
using System;
using System.Drawing;
using _3S.CoDeSys.Core.Messages;

namespace MelnoRio.Powerlink
{ 
    public class BuildErrorMessage : IMessage
    {
        private Severity severity;

        internal BuildErrorMessage(string message, Severity severity, Guid objectGuid)
        {
            this.severity = severity;
            Text = message;
            ObjectGuid = objectGuid;
        }

        public short Length => 0;

        public Guid ObjectGuid { get; }

        public long Position => 0;

        public short PositionOffset => 0;

        /// <summary>
        /// Read from the primary project on every access, so a message gives no handle while no
        /// primary project is open.
        /// </summary>
        public int ProjectHandle => APEEnvironment.Engine.Projects.PrimaryProject.Handle;

        public Severity Severity => Severity.Error;

        public string Text { get; }
        public Color FontColor => Color.Red;
    }
}
