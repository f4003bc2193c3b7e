/*
 * Lists the playback orders; the trailing Count equals four, the number of real modes.
 */
namespace MediaManager.Playback
{
    public enum EPlaybackMode
    {
        Normal,
        Loop,
        Shuffle,
        ShuffleLoop,
        Count
    }
}
