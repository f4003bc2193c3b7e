// Stands in for the market component's type library (SFMARKETLib: ISfMarket, ISfMarket2, ISfMarket4, tagSIZE).
// The engine stand-in does not create the component (SfMarket_CreateComObject answers the failure code), so
// no alert is shown and the upgrade wizard reports no purchase: the program stays unpaid.
namespace SFMARKETLib
{
    using System;
    using System.Runtime.InteropServices;

    [StructLayout(LayoutKind.Sequential)]
    public struct tagSIZE
    {
        public int cx;
        public int cy;
    }

    [ComImport, Guid("3a6f1c2e-8b4d-4f7a-9e21-5c0d7b8a6f01"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ISfMarket
    {
        void UpdateKernelLCID(uint lcid);
    }

    [ComImport, Guid("3a6f1c2e-8b4d-4f7a-9e21-5c0d7b8a6f02"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ISfMarket2
    {
        [PreserveSig]
        int ShowUpgradeWizardEx2(IntPtr hwndParent, tagSIZE size, int upgradeId, [MarshalAs(UnmanagedType.LPWStr)] string upsellName, IntPtr reserved);
    }

    [ComImport, Guid("3a6f1c2e-8b4d-4f7a-9e21-5c0d7b8a6f04"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ISfMarket4
    {
        void RefreshAlertManager2(int flags);
        void ResetAlertStatus([MarshalAs(UnmanagedType.LPWStr)] string category, int status, int flags);
        void ShowAlertManagerEx2(IntPtr hwndParent, IntPtr reserved, [MarshalAs(UnmanagedType.LPWStr)] string category, int flags, int modal);
    }
}
