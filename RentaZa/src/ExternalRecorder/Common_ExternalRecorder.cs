/*
 * Abstract base for external recorders that extends Nvr with a default stream description and a
 * progress-dialog reference. The dialog reference is backed by a static field, so every instance
 * of every subclass reads and writes the same dialog.
 */
using System;

namespace RentaZa.ExternalRecorder
{
    using RentaZa.ExternalRecorder.HikVision.Models.HikVisionNvr;

    [Serializable]
    public abstract class Common_ExternalRecorder : Nvr
    {
        private static Dlg_ExportProgress m_Dlg_ExportProgress;

        public  Common_ExternalRecorder() : base()
        {
        }

        /// <summary>
        /// The base version returns null, so callers must handle null unless the concrete recorder
        /// overrides this.
        /// </summary>
        public virtual StreamInfo GetStreamInfo()
        {
            return null;
        }

        public Dlg_ExportProgress mDlg_ExportProgress
        {
            get
            {
                return m_Dlg_ExportProgress;
            }
            set
            {
                m_Dlg_ExportProgress = value;
            }
        }
    }

}
