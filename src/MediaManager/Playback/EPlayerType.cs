/*
 * Lists the kinds of player backend; the trailing Count equals five.
 */
namespace MediaManager.Playback
{
    public enum EPlayerType
    {
        Photo,
        Internal,
        QTControl,
        WMPlayer,
        DShowPlayer,
        Count
    }
}
