#region Using Directives

using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Globalization;

using SFMARKETLib;

#endregion

namespace MediaManager
{		
	public class SfMarketHelper
    {
		[DllImport("pmmk.dll", CharSet=CharSet.Unicode)]
		public static extern int SfMarket_CreateComObject(ref ISfMarket pMarket, [MarshalAs(UnmanagedType.LPWStr), Out] string upsellFile);

		[DllImport("pmmk.dll", CharSet=CharSet.Unicode)]
		public static extern int SfMarket_ReadConfiguration(ISfMarket pMarket, IntPtr hGlobal);

		[DllImport("pmmk.dll", CharSet=CharSet.Unicode)]
		public static extern int SfMarket_WriteConfiguration(ISfMarket pMarket, out IntPtr hGlobal, out int cb);

		[DllImport("pmmk.dll", CharSet=CharSet.Unicode)]
		public static extern int SfMarket_InitSpike2InMarket(ISfMarket pMarket, bool fDemo, bool fTrialKey);

		#region Constructors

		/// <summary>
		/// Constructor
		/// </summary>
		public SfMarketHelper(string saveStatePath, CultureInfo cultureInfo)
		{
			// Creating the folder up front keeps File.Create in the save step from failing on a
			// missing path. CreateDirectory also builds missing parent folders.
			if (!Directory.Exists(saveStatePath))
			{
				Directory.CreateDirectory(saveStatePath);
			}
			m_fileName = Path.Combine(saveStatePath, SaveFileName);
			m_cultureInfo = cultureInfo;
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Used when creating the component for the alert methods. ShowUpsell takes its own path
		/// instead.
		/// </summary>
		public string UpsellFileName
		{
			get
			{
				return m_upsellFileName;
			}
			set
			{
				m_upsellFileName = value;
			}
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Save the SFMarket state data
		/// </summary>
		/// <param name="fileName"></param>
		private void SaveSfMarketStateData(ISfMarket pMarket, string fileName)
		{
			IntPtr ptr = IntPtr.Zero;
			int cb = 0;
			int hr = SfMarket_WriteConfiguration(pMarket, out ptr, out cb);
			// On failure nothing is written, so the previous state file stays as it was.
			if(hr >= 0)
			{
				// Setup save buffer
				byte[] data = new byte[cb];
				// The block holds cb bytes. It is copied out before the native memory is freed.
				Marshal.Copy(ptr, data, 0, cb);

				// write the data to the file						
				using(FileStream os = File.Create(fileName))
				{
					// File.Create truncates any existing file, so each save fully replaces the
					// previous state.
					os.Write(data, 0, data.Length);
				}

				// Free the memory
				Marshal.FreeHGlobal(ptr);
				ptr = IntPtr.Zero;
			}
		}

		/// <summary>
		/// Load the SFMarket state data
		/// </summary>
		/// <param name="fileName"></param>
		private void LoadSfMarketStateData(ISfMarket pMarket, string fileName)
		{
			FileInfo fileInfo = new FileInfo(fileName);
			// A missing state file is not an error. The component starts from its own defaults.
			if(fileInfo.Exists)
			{
				byte[] data = new byte[fileInfo.Length];
			
				// load the data from the file
				using(FileStream istr = File.OpenRead(fileName))
				{
					int readSize = istr.Read(data, 0, data.Length);
					// A single Read that returns fewer bytes than the file length loads nothing,
					// and the component keeps its defaults. A zero-length file still passes a
					// zero-byte block.
					if(readSize == data.Length)
					{
						// Allocate the HGLOBAL
                        IntPtr hGlobal = Marshal.AllocHGlobal(data.Length);

						// Copy the data into memory
						Marshal.Copy(data, 0, hGlobal, data.Length);

						// Pass the data into SFMarket
						SfMarket_ReadConfiguration(pMarket, hGlobal);

						// Free the memory
						Marshal.FreeHGlobal(hGlobal);
						hGlobal = IntPtr.Zero;
					}
				}
			}
		}
		#endregion

		#region Public Methods

        /// <summary>
        /// Refresh all alerts (this is used to update Internet download status)
        /// </summary>
        public void RefreshGeneralAlerts()
        {
           
            try
            {
                ISfMarket pMarket = null;
                // Each call creates a new component. Loading state before use and saving it after
                // keeps alert status across calls. A negative HRESULT skips all of this.
                int hr = SfMarket_CreateComObject(ref pMarket, m_upsellFileName);
                if (hr >= 0)
                {
                    // Load states
                    LoadSfMarketStateData(pMarket, m_fileName);

                    // Dynamically set culture
                    pMarket.UpdateKernelLCID((UInt32)m_cultureInfo.LCID);
                    
                    //Refresh the upsell data, don't show the alerts
                    ISfMarket4 pMarket2 = (ISfMarket4)pMarket;
                    pMarket2.RefreshAlertManager2(0);

                    // Save states
                    SaveSfMarketStateData(pMarket, m_fileName);
                    pMarket2 = null;
                }
                
                if (pMarket != null)
                {
                    while (Marshal.ReleaseComObject(pMarket) > 0);
                   
                }
            }
            catch (Exception e)
            {
                   m_log.Error("Exception occurred while trying to refresh general alerts.", e);
            }
           
        }

		/// <summary>
		/// Show the SFMarket alerts
		/// </summary>		
		public void ShowGeneralAlerts(IntPtr hwndParent)
		{
			try
			{
				ISfMarket pMarket = null;
				int hr = SfMarket_CreateComObject(ref pMarket, m_upsellFileName);
				if(hr >= 0)
				{
					// Load states
					LoadSfMarketStateData(pMarket, m_fileName);

					// Dynamically set culture
					pMarket.UpdateKernelLCID((UInt32)m_cultureInfo.LCID);

					ISfMarket4 pMarket2 = (ISfMarket4)pMarket;
					// A null category here, versus "firmware" in ShowFirmwareAlert.
					pMarket2.ShowAlertManagerEx2(hwndParent, IntPtr.Zero, null, 0, 1);

					// Save states
					SaveSfMarketStateData(pMarket, m_fileName);
					pMarket2 = null;
				}

				if (pMarket != null)
				{
                    while (Marshal.ReleaseComObject(pMarket) > 0);					
					pMarket = null;
				}
			}
			catch (System.Exception e)
			{
				m_log.Error("Exception occurred while trying to show general alerts.", e);
			}
		}

        /// <summary>
        /// Show the SFMarket firmware alert
        /// </summary>		
        public void ShowFirmwareAlert(IntPtr hwndParent)
        {
            try
            {
                ISfMarket pMarket = null;
                int hr = SfMarket_CreateComObject(ref pMarket, m_upsellFileName);
                if (hr >= 0)
                {
                    // Load states
                    LoadSfMarketStateData(pMarket, m_fileName);

                    // Dynamically set culture
                    pMarket.UpdateKernelLCID((UInt32)m_cultureInfo.LCID);
                     
                    ISfMarket4 pMarket2 = (ISfMarket4)pMarket;
                    // Unlike the general refresh, this passes 1. The firmware status is reset
                    // after the refresh and before the display, which is limited to the "firmware"
                    // alert.
                    pMarket2.RefreshAlertManager2(1);
                    pMarket2.ResetAlertStatus("firmware", 1, 1);
                    pMarket2.ShowAlertManagerEx2(hwndParent, IntPtr.Zero, "firmware", 0, 1);

                    // Save states
                    SaveSfMarketStateData(pMarket, m_fileName);
                    pMarket2 = null;
                }

                if (pMarket != null)
                {
                    while (Marshal.ReleaseComObject(pMarket) > 0);
                    pMarket = null;
                }
            }
            catch (System.Exception e)
            {
                m_log.Error("Exception occurred while trying to show firmware alert.", e);
            }
        }

		/// <summary>
		/// Show the MarketNotifier wizard for the specified upsell.  The caller must
		/// specify a path to the upsell file
		/// </summary>		
		/// <returns>True if the upgrade completed successfully</returns>
		public bool ShowUpsell(IntPtr hwndParent, string pathUDAT)
		{
			ISfMarket pMarket = null;
			bool success = false;
			
			try
			{
				int hr = SfMarket_CreateComObject(ref pMarket, pathUDAT);
				if(hr >= 0)
				{
					// Load states
					LoadSfMarketStateData(pMarket, m_fileName);
				        
					// Dynamically set culture
					pMarket.UpdateKernelLCID((UInt32)m_cultureInfo.LCID);
				
					// Initialize as regular content if no key is found
                    SfMarket_InitSpike2InMarket(pMarket, false, false);

					ISfMarket2 pMarket2 = (ISfMarket2)pMarket;
					tagSIZE pSize = new tagSIZE();
					// The wizard size is passed as SIZE fields: cx 500 is the width and cy 380 is
					// the height.
					pSize.cx = 500;
					pSize.cy = 380;
					// Success is reported only when the wizard returns 0. Any other value still
					// saves state but returns false.
					if(pMarket2.ShowUpgradeWizardEx2(hwndParent, pSize, -1, "instantupgrade", IntPtr.Zero) == 0)
					{
						success = true;
					}

					// Save states
					SaveSfMarketStateData(pMarket, m_fileName);
					pMarket2 = null;
				}
			}
			catch(Exception e)
			{
				m_log.Error("Exception occurred while trying to show upsell.", e);
				success = false;
			}
			finally
			{
				// Releasing in finally runs even when the wizard throws. success stays false in
				// that case.
				if (pMarket != null)
				{
                    while (Marshal.ReleaseComObject(pMarket) > 0);
					pMarket = null;
				}
			}
			return success;
		}

		#endregion
        
		#region Private Data Members

		private const string SaveFileName = "SfMarketState.dat";

        private string m_upsellFileName;
		private readonly string m_fileName;
        private CultureInfo m_cultureInfo;

		private static readonly log4net.ILog m_log = log4net.LogManager.GetLogger(typeof(SfMarketHelper));
		#endregion              
	}
}
