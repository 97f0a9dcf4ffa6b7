/*
 * Callback signatures for NVR connection changes and player time changes.
 */
using System;

namespace RentaZa.ExternalRecorder.CpPlus.Model.IndigoNvr
{
    public delegate void Dlg_NvrConnectionFails(bool isConnected, string message);

    public delegate void Dlg_PlayerTimeChanged(DateTime seektime);
}
