/*
 * Lists the states a player reports; the trailing Count equals nine, the number of states.
 */
namespace MediaManager.Playback
{
    public enum EPlayerState
    {
        Undefined,
        Ready,
        Stopped,
        Paused,
        Playing,
        ScanForward,
        ScanReverse,
        Waiting,
        Finished,
        Count
    }
}
