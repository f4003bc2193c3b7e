/*
 * Callback that triggers the zoomer for a given activity at a point.
 */
using System.Drawing;

namespace MediaManager.Zoomer {
    public interface ThumbnailZoomManagerDelayInterface
    {
        void TriggerZoomer(
            ThumbnailZoomManagerActivity activity,
            Point point);
    }
}
