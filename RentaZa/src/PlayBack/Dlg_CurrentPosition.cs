/*
 * Delegate passing a current time and a time difference, both as Int64.
 */
using System;

namespace RentaZa.PlayBack
{
    public delegate void Dlg_CurrentPosition(Int64 currentTime, Int64 timeDifference);
}
