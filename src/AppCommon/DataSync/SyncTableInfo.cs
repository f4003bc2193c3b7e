/*
 * Plain holder for a table name and a full-sync flag that defaults to true.
 */
namespace AppCommon.DataSync
{
    public class SyncTableInfo
    {
        public string TableName = string.Empty;
        public bool IsSyncFully = true;
    }
}
