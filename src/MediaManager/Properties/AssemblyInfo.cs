using System.Reflection;
using System.Runtime.InteropServices;

// Application.ProductName (which picks AppState's defaults and names the config and cache
// folders; "PSP" in it selects the defaults of the device with game, save and bookmark folders)
// and Application.ProductVersion come from these.
[assembly: AssemblyTitle("MediaManager")]
[assembly: AssemblyProduct("MediaManager PSP")]
[assembly: AssemblyCompany("MediaManager")]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
[assembly: ComVisible(false)]
