namespace MediaManager.Dialogs
{
    public partial class FlickrRssFeedDlg
    {
        /// <summary>
        /// String-table keys of this dialog (looked up with ResourceMgr.Main.Localized). Nested, so
        /// that it hides System.Windows.Forms.Keys only inside this dialog.
        /// </summary>
        internal static class Keys
        {
            public const string FlickrFeedPublicPhotos = "FlickrFeedPublicPhotos";
            public const string FlickrFeedMyPhotos = "FlickrFeedMyPhotos";
            public const string FlickrRecentActivityOnMyPhotos = "FlickrRecentActivityOnMyPhotos";
            public const string FlickrFeedMyFriendsPhotos = "FlickrFeedMyFriendsPhotos";
            public const string UnableToFindAUserWithName_0 = "UnableToFindAUserWithName_0";
        }
    }
}
