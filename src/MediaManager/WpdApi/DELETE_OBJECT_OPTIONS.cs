/*
 * Options for deleting portable-device objects: 0 deletes without recursion, 1 deletes with
 * recursion.
 */
namespace MediaManager.WpdApi
{
    public enum DELETE_OBJECT_OPTIONS
    {
        PORTABLE_DEVICE_DELETE_NO_RECURSION = 0,
        PORTABLE_DEVICE_DELETE_WITH_RECURSION = 1
    }
}
