/*
 * Stands in for the user32.dll calls MediaManager declares itself (GUI/TaskbarPopup.cs: ShowWindow), built as
 * libuser32mm.so and mapped by <dllmap> in MediaManager's app.config. Windows Forms on Mono keeps its own
 * windows: the popup has made itself Visible before it asks to be shown without activation, so there is
 * nothing left to do here; the answer is that the window was already visible.
 */
#define EXPORT __attribute__((visibility("default")))

EXPORT int ShowWindow(void *hWnd, int nCmdShow)
{
    (void)nCmdShow;
    return hWnd != 0;
}
