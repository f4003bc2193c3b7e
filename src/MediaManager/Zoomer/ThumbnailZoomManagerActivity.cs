/*
 * Sources of zoomer activity, numbered from one: stopped, keyboard or mouse.
 */
namespace MediaManager.Zoomer {
    public enum ThumbnailZoomManagerActivity
    {
        Stopped = 1,
        Keyboard = 2,
        Mouse = 3
    }
}
