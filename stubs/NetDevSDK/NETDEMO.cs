// Stand-in for the NETDEMO namespace of the CP Plus / Uniview NetDEV SDK demo code, which the
// driver imports but does not hold. Only the download record NetDevExporter fills and polls.
using System;

namespace NETDEMO
{
    /// <summary>
    /// One running download: its handle, its time range and last seen position (seconds since
    /// 1970-01-01), and how many polls in a row saw no progress.
    /// </summary>
    public class NETDEMO_UPDATE_TIME_INFO
    {
        public IntPtr lpHandle;
        public long tBeginTime;
        public long tEndTime;
        public long tCurTime;
        public string strFileName;
        public string strFilePath;
        public int dwCount;
        public bool downLoad_status;
    }
}
