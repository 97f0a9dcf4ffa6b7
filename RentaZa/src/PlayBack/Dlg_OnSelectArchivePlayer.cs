/*
 * Delegate passing an MPlayer together with its start time and current time as DateTime values.
 */
using System;

namespace RentaZa.PlayBack
{
    public delegate void Dlg_OnSelectArchivePlayer(MPlayer aPlayer, DateTime startTime, DateTime currentTime);
}
