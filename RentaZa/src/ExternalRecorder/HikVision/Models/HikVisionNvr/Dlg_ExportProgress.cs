/*
 * Delegate for export progress reports, taking an int value and the file path it relates to.
 */
using System;

namespace RentaZa.ExternalRecorder.HikVision.Models.HikVisionNvr
{
    [Serializable]
    public delegate void Dlg_ExportProgress(int val,string filePath);
}
