namespace MediaManager
{
    /// <summary>
    /// Tree node images of the searches and shuffles a view lists, as indices into the tree image
    /// list MainForm.LoadImageLists fills in EGlyphIndex order.
    /// </summary>
    public enum ENodeImage
    {
        Search = EGlyphIndex.Playlist
    }

    /// <summary>
    /// Tree node images of the device view's root folders, as indices into the same image list.
    /// </summary>
    public enum EShellIcon
    {
        EShellIcon_Play = EGlyphIndex.GameSave,
        EShellIcon_Music = EGlyphIndex.Music,
        EShellIcon_Photos = EGlyphIndex.Photo,
        EShellIcon_Video = EGlyphIndex.Video,
        EShellIcon_Bookmarks = EGlyphIndex.WebBookmark,
        EShellIcon_Photos_Camera = EGlyphIndex.Camera,
        EShellIcon_Camera = EGlyphIndex.Camera,
        EShellIcon_Game = EGlyphIndex.Game
    }

    /// <summary>
    /// Tree node images of the feed view's outlines: OPML lists, RSS feeds and other outlines.
    /// </summary>
    public enum ImageIndices
    {
        ImageIndexOpenRSS = EGlyphIndex.RssFeed,
        ImageIndexOpenStar = EGlyphIndex.FeedListLive,
        ImageIndexFeeds = EGlyphIndex.FeedListStatic
    }
}
