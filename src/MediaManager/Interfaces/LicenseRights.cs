namespace MediaManager.Interfaces
{
    /// <summary>
    /// The rights of a Windows Media DRM licence as IWMLicManagement.GetRightsOnLicense_Ex
    /// reports them; dates are OLE automation dates, 0 when not set, counts -1 when unlimited.
    /// </summary>
    public struct LicenseRights
    {
        public bool IsLicenseAcquired;
        public bool IsPlayAllowed;
        public bool IsCopyAllowed;
        public int PlayCount;
        public int CopyCount;
        public double PlayBeginDateTime;
        public double PlayEndDateTime;
        public double CopyBeginDateTime;
        public double CopyEndDateTime;
    }
}
