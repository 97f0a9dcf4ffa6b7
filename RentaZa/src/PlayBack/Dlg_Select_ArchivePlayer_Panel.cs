/*
 * Delegate passing an MPlayer and a flag for whether the Ctrl key was pressed.
 */
using System;

namespace RentaZa.PlayBack
{
    public delegate void Dlg_Select_ArchivePlayer_Panel(MPlayer aPlayer,Boolean isCtrlKeyPressed);
}
