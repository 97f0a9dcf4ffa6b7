/*
 * Declares the callback signatures for connection-status changes and received TCP data, plus enums
 * that number the event screen's tabs, action outcomes, event grid columns and event state object
 * kinds. None of these types holds state. Each enum member has a fixed integer, so any code that
 * stores or compares the numbers depends on them staying as they are.
 */
using MetroFramework;
using System.Collections.Concurrent;
using System.Drawing.Drawing2D;
using System.Net.Sockets;
using System.Windows.Forms;
using VideoOS.Platform;
using static System.Net.Mime.MediaTypeNames;
using Timer = System.Windows.Forms.Timer;

namespace RentaZa.Comman
{
    public delegate void ConnectionStatusDelegate(bool isConnected);
    /// <summary>
    /// Like ConnectionStatusDelegate, but it also passes the client's IP address as a string, so a
    /// handler can tell which client changed.
    /// </summary>
    public delegate void ClientConnectionStatusDelegate(bool isConnected, string clientIp);
    /// <summary>
    /// Gives a handler the received bytes together with the TcpClient and the port they arrived on.
    /// </summary>
    public delegate void Dlg_ReceivedTCPData(byte[] data, TcpClient client, int port);

    /// <summary>
    /// The live tabs take 0 and 1 and the history tabs take 2 and 3, with incidents before events
    /// in each pair.
    /// </summary>
    public enum Enum_EventScreenSelectedTab
    {
        LiveIncident = 0,
        LiveEvent = 1,
        HistoryIncident = 2,
        HistoryEvent = 3,
    }

    /// <summary>
    /// Running and NotStarted are listed as results here, so a check for a finished action has to
    /// exclude them as well as None.
    /// </summary>
    public enum Enum_ActionResultStatus
    {
        /// <summary>
        /// -1 keeps "no result" apart from Success at 0.
        /// </summary>
        None = -1,
        Success = 0,
        Failure = 1,
        Running = 2,
        NotStarted = 3,
        AbortBySystem = 4,
        NotApplicable = 5,
        WrongAction = 6
    }

    /// <summary>
    /// These numbers are the indexes before '@' in the UserConfig column strings, so changing one
    /// changes which column a saved setting selects.
    /// </summary>
    public enum Enum_EventColumn
    {
        ID = 0,
        Time = 1,
        Device_ID = 2,
        Device_Type = 3,
        Device_Name = 4,
        Message = 5,
        Incident_Category = 6,
        Incident_SubCategory = 7,
        Site = 8,
        Area = 9,
        Zone_or_Building = 10,
        Incident_State = 11,
        Event_Type = 12,
        Zone_ID = 13,
        OWNER = 14,
        S_Para1 = 15,
        S_Para2 = 16,
        S_Para3 = 17,
        S_Para4 = 18,
        S_Para5 = 19,
        N_Para1 = 20,
        N_Para2 = 21,
        N_Para3 = 22,
        N_Para4 = 23,
        N_Para5 = 24,
        T_Para1 = 25,
        T_Para2 = 26,
        T_Para3 = 27,
        Alerts_Sent = 28,
        Recording_IDs = 29,
        Rec_No = 30,
        serverid = 31,
        alarm_Status = 32,
        Action_Result_Message = 33,
        Event_Time = 34,
    }

    public enum Enum_EventStateObjectType
    {
        EventState = 0,
        Condition = 1
    }
}
