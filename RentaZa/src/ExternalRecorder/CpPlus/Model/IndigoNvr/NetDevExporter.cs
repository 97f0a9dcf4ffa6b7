/*
 * Exports a recorded time range from one recorder channel into a local file through the NetDev
 * SDK, and reports progress by polling. StartExport stores the request, starts a download by time
 * and keeps its handle in currentDownload, then starts a one-shot timer. Each tick,
 * GetExportProgress reads the download position, turns it into a percentage and restarts the timer
 * until the position reaches the end time or stops moving. StopExport cancels a running export.
 * Callers and timer threads share currentDownload, so both of those methods lock on the instance.
 */
using RentaZa.Comman;
using NETDEMO;
using System;
using System.IO;
using System.Timers;

namespace RentaZa.ExternalRecorder.CpPlus.Model.IndigoNvr
{
    public class NetDevExporter
    {
        /// <summary>
        /// Raised with a percentage from 0 to 100 on each tick where the position moved, and with
        /// 100 when the export finishes or stalls.
        /// </summary>
        public event EventHandler<int> ExportProgress;

        /// <summary>
        /// In this class only StopExport raises this, with the text "Export cancelled.".
        /// </summary>
        public event EventHandler<string> ExportFailed;

        public string FileName { get; private set; }

        public int ChannelNo { get; private set; }

        public DateTime StartTime { get; private set; }

        public DateTime EndTime { get; private set; }

        /// <summary>
        /// Holds the download handle, the time bounds, the last position and the stall count; it is
        /// null whenever no export is running.
        /// </summary>
        private NETDEMO_UPDATE_TIME_INFO currentDownload;
        private System.Timers.Timer ExportTimer;

        public NetDevExporter() 
        {
            ExportTimer = new Timer();
            ExportTimer.Interval = 1000; //1000ms
            ExportTimer.Elapsed += GetExportProgress;
            // With AutoReset off, each tick fires once and the handler starts the next one, so a
            // slow SDK call can't make ticks overlap.
            ExportTimer.AutoReset = false;
        }


        /// <summary>
        /// The properties are set before any check, so they describe the latest attempt even when
        /// this returns false for a zero userID or a zero download handle.
        /// </summary>
        public bool StartExport(string ip, DateTime startTime, DateTime endTime, int channel, IntPtr userID, string path)
        {
            FileName = path;
            StartTime = startTime;
            EndTime = endTime;
            ChannelNo = channel;
            NETDEV_PLAYBACKCOND_S playCond = new NETDEV_PLAYBACKCOND_S();
            NETDEV_FILECOND_S pFileCond = new NETDEV_FILECOND_S();
            pFileCond.tBeginTime = NetDevSDK.getLongTime(startTime);
            pFileCond.tEndTime = NetDevSDK.getLongTime(endTime);
            pFileCond.dwFileType = 0;
            pFileCond.dwChannelID = channel;
            NetDevSDK.NETDEV_FindFile(userID, ref pFileCond);
            // playCond takes its times from pFileCond after NETDEV_FindFile, so any value that
            // call writes back through ref is carried into the download.
            playCond.tBeginTime = pFileCond.tBeginTime;
            playCond.tEndTime = pFileCond.tEndTime;
            playCond.hPlayWnd = IntPtr.Zero;
            playCond.dwDownloadSpeed = 0;
            playCond.dwChannelID = channel;
            if (userID == IntPtr.Zero)
            {
                ExceptionHandler.handleException($"StartExport Failed for NVR ip: {ip} channel no: {channel} because userID is zero");
                return false;
            }

            byte[] bFileName;
            NetDevSDK.GetUTF8Buffer(path, path.Length, out bFileName);
            string strFileType = Path.GetExtension(path);
            int nFileType = 0;    // MP4
            // Any extension not listed keeps type 0. The match is case-sensitive, so ".MP4" also
            // falls through to 0.
            switch (strFileType)
            {
                case ".mp4":
                    nFileType = 0;
                    break;
                case ".ts":
                    nFileType = 1;
                    break;
                case ".asf":
                    nFileType = 0;
                    break;
                case ".avi":
                    {
                        nFileType = 14;
                        break;
                    }
            }
            IntPtr downloadHandle = NetDevSDK.NETDEV_GetFileByTime(userID, ref playCond, bFileName, nFileType);

            if (downloadHandle == IntPtr.Zero)
            {
                ExceptionHandler.handleException($"StartExport Failed for NVR ip: {ip} channel no: {channel} because pHandle is zero");
                return false;
            }
            // tCurTime and dwCount start at 0, so the first position read that differs from 0
            // counts as movement and reports progress.
            NETDEMO_UPDATE_TIME_INFO pTimeinfo = new NETDEMO_UPDATE_TIME_INFO();
            pTimeinfo.lpHandle = downloadHandle;
            pTimeinfo.tBeginTime = playCond.tBeginTime;
            pTimeinfo.tEndTime = playCond.tEndTime;
            pTimeinfo.strFileName = path;
            pTimeinfo.strFilePath = path;
            pTimeinfo.dwCount = 0;
            pTimeinfo.tCurTime = 0;
            pTimeinfo.downLoad_status = true;
            currentDownload = pTimeinfo;

            // The timer starts only after currentDownload is set, so the first tick finds the
            // download.
            this.ExportTimer.Start();
            return true;
        }

        /// <summary>
        /// Reads the recorder's time settings and adds its zone offset in hours. For example, 10:00
        /// UTC with zone E0530 becomes 15:30. AddHours keeps the Kind of utcTime.
        /// </summary>
        public DateTime convertUTCToNVRLocalTime(DateTime utcTime,IntPtr userID)
        {
           
            NETDEV_TIME_CFG_S pTimeCfg = new NETDEV_TIME_CFG_S();
            NetDevSDK.NETDEV_GetSystemTimeCfg(userID, ref pTimeCfg);
            double offset = getTimeDifferenceFromEnum(pTimeCfg.dwTimeZone);
            var nvrLocalTime = utcTime.AddHours(offset);
            return nvrLocalTime;
        }

        /// <summary>
        /// Returns hours as a double so that half- and quarter-hour zones fit. For example, E0545
        /// gives 5.75, which is 5 h 45 min. INVALID and any unlisted value give 0, the same as UTC.
        /// </summary>
        private double getTimeDifferenceFromEnum(NETDEV_TIME_ZONE_E dwTimeZone)
        {
            switch (dwTimeZone)
            {
                case NETDEV_TIME_ZONE_E.NETDEV_TIME_ZONE_W1200:
                    return -12;
                case NETDEV_TIME_ZONE_E.NETDEV_TIME_ZONE_W1100:
                    return -11;
                case NETDEV_TIME_ZONE_E.NETDEV_TIME_ZONE_W1000:
                    return -10;
                case NETDEV_TIME_ZONE_E.NETDEV_TIME_ZONE_W0900:
                    return -9;
               case NETDEV_TIME_ZONE_E.NETDEV_TIME_ZONE_W0800:
                    return -8;
                case NETDEV_TIME_ZONE_E.NETDEV_TIME_ZONE_W0700:
                    return -7;
                case NETDEV_TIME_ZONE_E.NETDEV_TIME_ZONE_W0600:
                    return -6;
                case NETDEV_TIME_ZONE_E.NETDEV_TIME_ZONE_W0500:
                    return -5;
                case NETDEV_TIME_ZONE_E.NETDEV_TIME_ZONE_W0430:
                    return -4.5;
                case NETDEV_TIME_ZONE_E.NETDEV_TIME_ZONE_W0400:
                    return -4;
                case NETDEV_TIME_ZONE_E.NETDEV_TIME_ZONE_W0330:
                    return -3.5;
                case NETDEV_TIME_ZONE_E.NETDEV_TIME_ZONE_W0300:
                    return -3;
                case NETDEV_TIME_ZONE_E.NETDEV_TIME_ZONE_W0200:
                    return -2;
                case NETDEV_TIME_ZONE_E.NETDEV_TIME_ZONE_W0100:
                    return -1;
                case NETDEV_TIME_ZONE_E.NETDEV_TIME_ZONE_0000:
                    return 0;
                case NETDEV_TIME_ZONE_E.NETDEV_TIME_ZONE_E0100:
                    return 1;
                case NETDEV_TIME_ZONE_E.NETDEV_TIME_ZONE_E0200:
                    return 2;
                case NETDEV_TIME_ZONE_E.NETDEV_TIME_ZONE_E0300:
                    return 3;
                case NETDEV_TIME_ZONE_E.NETDEV_TIME_ZONE_E0330:
                    return 3.5;
                case NETDEV_TIME_ZONE_E.NETDEV_TIME_ZONE_E0400:
                    return 4;
                case NETDEV_TIME_ZONE_E.NETDEV_TIME_ZONE_E0430:
                    return 4.5;
                case NETDEV_TIME_ZONE_E.NETDEV_TIME_ZONE_E0500:
                    return 5;
                case NETDEV_TIME_ZONE_E.NETDEV_TIME_ZONE_E0530:
                    return 5.5;
                case NETDEV_TIME_ZONE_E.NETDEV_TIME_ZONE_E0545:
                    return 5.75;
                case NETDEV_TIME_ZONE_E.NETDEV_TIME_ZONE_E0600:
                    return 6;
                case NETDEV_TIME_ZONE_E.NETDEV_TIME_ZONE_E0630:
                    return 6.5;
                case NETDEV_TIME_ZONE_E.NETDEV_TIME_ZONE_E0700:
                    return 7;
                case NETDEV_TIME_ZONE_E.NETDEV_TIME_ZONE_E0800:
                    return 8;
                case NETDEV_TIME_ZONE_E.NETDEV_TIME_ZONE_E0900:
                    return 9;
                case NETDEV_TIME_ZONE_E.NETDEV_TIME_ZONE_E0930:
                    return 9.5;
                case NETDEV_TIME_ZONE_E.NETDEV_TIME_ZONE_E1000:
                    return 10;
                case NETDEV_TIME_ZONE_E.NETDEV_TIME_ZONE_E1100:
                    return 11;
                case NETDEV_TIME_ZONE_E.NETDEV_TIME_ZONE_E1200:
                    return 12;
                case NETDEV_TIME_ZONE_E.NETDEV_TIME_ZONE_E1300:
                    return 13;
                case NETDEV_TIME_ZONE_E.NETDEV_TIME_ZONE_W0930:
                    return -9.5;
                case NETDEV_TIME_ZONE_E.NETDEV_TIME_ZONE_E0830:
                    return 8.5;
                case NETDEV_TIME_ZONE_E.NETDEV_TIME_ZONE_E0845:
                    return 8.75;
                case NETDEV_TIME_ZONE_E.NETDEV_TIME_ZONE_E1030:
                    return 10.5;
                case NETDEV_TIME_ZONE_E.NETDEV_TIME_ZONE_E1245:
                    return 12.75;
                case NETDEV_TIME_ZONE_E.NETDEV_TIME_ZONE_E1400:
                    return 14;
                case NETDEV_TIME_ZONE_E.NETDEV_TIME_ZONE_INVALID:
                    return 0;
                default:
                    return 0;

            }
    
        }
        public void StopExport()
        {
            // The lock keeps a running tick from seeing currentDownload cleared halfway.
            lock (this)
            {
                if (currentDownload != null)
                {
                    // Handlers run before the SDK handle is closed and while the lock is held.
                    // When no export is running, StopExport does nothing.
                    ExportFailed?.Invoke(this, "Export cancelled.");
                    NetDevSDK.NETDEV_StopGetFile(currentDownload.lpHandle);
                    currentDownload = null;
                    this.ExportTimer.Stop();
                }
            }
        }

        /// <summary>
        /// Runs on a timer thread once per second while an export is active, and ends the export on
        /// completion or stall.
        /// </summary>
        public void GetExportProgress(object sender, ElapsedEventArgs e)
        {
            lock (this)
            {
                if (currentDownload != null)
                {
                    Int64 pCurTime = 0;
                    // pCurTime receives the current position and is compared with tEndTime, so it
                    // is taken to share the scale of the stored begin and end times.
                    int nResult = NetDevSDK.NETDEV_PlayBackControl(currentDownload.lpHandle, 3, ref pCurTime);
               
                    // A failed query changes neither the stall count nor the progress; polling
                    // just goes on a second later.
                    if (nResult != (int)emNETRET.NETDEV_TRUE)
                    {
                       this.ExportTimer.Start();
                        return;
                    }
               
              
                    // dwCount rises by one on each successful tick with no movement and is checked
                    // before it rises. It first exceeds 5 after six unchanged readings, so the
                    // export ends on the seventh tick after the last movement, about seven seconds
                    // later. Both a stall and reaching the end report 100.
                    if (this.currentDownload.dwCount > 5||pCurTime >= this.currentDownload.tEndTime)
                    {
                        NetDevSDK.NETDEV_StopGetFile(currentDownload.lpHandle);
                        currentDownload.downLoad_status = false;
                        ExportProgress?.Invoke(this, 100);
                        currentDownload = null;
                        ExportTimer.Stop();
                        return;
                    }
                
                    // An unchanged position counts towards the stall limit. Any movement records the
                    // new position, resets the count and reports progress.
                    if (this.currentDownload.tCurTime == pCurTime)
                    {
                        this.currentDownload.dwCount++;
                    }
                    else
                    {
                        this.currentDownload.tCurTime = pCurTime;
                        this.currentDownload.dwCount = 0;
                        // The cast to float stops integer division from rounding every partial
                        // value down to 0. For example, begin 1000, end 4600 and position 2800
                        // give 1800 / 3600 = 0.5, which reports 50.
                        int progress = (int)(((float)(pCurTime - this.currentDownload.tBeginTime) / (this.currentDownload.tEndTime - this.currentDownload.tBeginTime)) * 100);
                        ExportProgress?.Invoke(this, progress);
                    
                    }


                }
                // The timer is restarted inside the lock at the end of each tick, so the next poll
                // comes one interval after this one finishes.
                this.ExportTimer.Start();
            }

        }
    }
}
