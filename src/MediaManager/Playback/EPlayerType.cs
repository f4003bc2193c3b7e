namespace MediaManager.Playback
{
    public enum EPlayerType
    {
        PhotoPlayer,
        InternalPlayer,
        QuickTimePlayer,
        WindowsMediaPlayer,
        DirectShowPlayer,
        /// <summary>
        /// Count is the number of player types, not a player; keep it last.
        /// </summary>
        Count
    }
}
