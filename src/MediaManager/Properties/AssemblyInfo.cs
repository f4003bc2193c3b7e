using System.Reflection;
using System.Runtime.InteropServices;

// Application.ProductName (which picks AppState's defaults and names the config and cache
// folders) and Application.ProductVersion come from these. The handheld game player's defaults (its
// game, game save, bookmark and text folders) are the ones AppState picks for a name holding "PSP".
[assembly: AssemblyTitle("MediaManager")]
[assembly: AssemblyProduct("MediaManager PSP")]
[assembly: AssemblyCompany("MediaManager")]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
[assembly: ComVisible(false)]
