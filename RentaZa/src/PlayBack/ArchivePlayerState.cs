/*
 * Player states: Default is -1, then Stopped is 0, Playing is 1 and Paused is 2.
 */
namespace RentaZa.PlayBack
{
    public enum ArchivePlayerState
    {
        Default = -1,
        Stopped,
        Playing,
        Paused
    }
}
