/*
 * Delegate with the standard sender and EventArgs signature, used for a media player close notice.
 */
using System;

namespace RentaZa.PlayBack
{
    public delegate void Dlg_OnMediaPlayerClose(Object sender, EventArgs e);
}
