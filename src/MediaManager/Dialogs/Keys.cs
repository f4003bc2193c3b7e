namespace MediaManager.Dialogs
{
    /// <summary>
    /// String-table keys of the feed dialogs (looked up with ResourceMgr.Main.Localized).
    /// </summary>
    public static class Keys
    {
        public const string FlickrFeedPublicPhotos = "FlickrFeedPublicPhotos";
        public const string FlickrFeedMyPhotos = "FlickrFeedMyPhotos";
        public const string FlickrRecentActivityOnMyPhotos = "FlickrRecentActivityOnMyPhotos";
        public const string FlickrFeedMyFriendsPhotos = "FlickrFeedMyFriendsPhotos";
        public const string UnableToFindAUserWithName_0 = "UnableToFindAUserWithName_0";
    }
}
