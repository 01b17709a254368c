// Stand-in for the CODESYS host controls: event data of a changed field of a host input control.
using System;

namespace _3S.CoDeSys.Controls
{
    public class FieldChangedEventArgs : EventArgs
    {
    }
}

namespace _3S.CoDeSys.Controls.Controls
{
    public class FieldChangedEventArgs : _3S.CoDeSys.Controls.FieldChangedEventArgs
    {
    }
}
