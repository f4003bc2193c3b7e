namespace MediaManager.Playback
{
    /// <summary>
    /// Indexes of the players in AppState.PlayerEnabled.
    /// </summary>
    public static class Player
    {
        public const int Photo = 0;
        public const int WindowsMedia = 1;
        public const int DirectShow = 2;
        public const int QuickTime = 3;
        public const int MediaManager = 4;
    }
}
