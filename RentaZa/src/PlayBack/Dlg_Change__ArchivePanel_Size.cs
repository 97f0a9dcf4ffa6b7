/*
 * Delegate taking an MPlayer together with an Enum_AppliedMenu value.
 */
using RentaZa.Wcf;

namespace RentaZa.PlayBack
{
    public delegate void Dlg_Change__ArchivePanel_Size(MPlayer mPlayer, Enum_AppliedMenu enum_AppliedMenu);
}
