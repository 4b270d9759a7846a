/*
 * Names positions in the snap-in's image list so views can set ImageIndex by meaning; each value
 * must equal the position of its image in that list.
 */
using System.Runtime.CompilerServices;
using Microsoft.ManagementConsole;

namespace dmscfg
{
    /// <summary>
    /// Indices into the snap-in image list.
    /// </summary>
    internal enum Icons
    {
        Root = 0,
        Computer = 1,
        ConnectServer = 2,
        DisconnectServer = 3,
        Connection = 4,
        Session_Serial = 5,
        Session_USB = 6,
        Session_Network = 7,
        ConnectionDrop = 8,
        ConnectionSendMessage = 9,
        ConnectionDropAll = 10,
        SessionDrop = 11,
        SessionPause = 12,
        SessionResume = 13
    }
}
