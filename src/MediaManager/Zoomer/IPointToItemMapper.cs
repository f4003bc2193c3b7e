/*
 * Maps a screen point to a zoom item and flags whether to keep managing when no item is found.
 */
using System.Drawing;

namespace MediaManager.Zoomer {
    public interface IPointToItemMapper
    {
        ThumbnailZoomManagerItem MapPointToItem(Point ptScreen, out bool keepManagingEvenWithoutItem);
    }
}
