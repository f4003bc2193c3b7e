using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Reflection;
using log4net;
using MediaManager.Interfaces;
using PortableDeviceApiLib;
using PortableDeviceValuesClass = PortableDeviceTypesLib.PortableDeviceValuesClass;
using PortableDeviceKeyCollectionClass = PortableDeviceTypesLib.PortableDeviceKeyCollectionClass;
using PortableDevicePropVariantCollectionClass = PortableDeviceTypesLib.PortableDevicePropVariantCollectionClass;

namespace MediaManager.WpdApi {
	/// <summary>
	/// Wrapper class for WPD (Windows Portable Device) API calls.
	/// </summary>
	public class PortableDevice : IPortableDeviceEventCallback {
		#region Logging

		private static readonly ILog m_log =
			LogManager.GetLogger(typeof(PortableDevice));

		#endregion Logging

		// Static reference to device manager
		private static PortableDeviceManagerClass m_deviceMgr = null;
		private static IWMDMWrapper m_wmdmWrapper = null;
		private static IWMLicManagement m_wmlicManager = null;
		private static IPortableDeviceDataStreamHelper m_portableDeviceDataStreamHelper = null;

		// Static array device IDs for all available MTP/PTP devices
		private static string[] m_deviceIDs = null;
		private static string[] m_deviceIDHashs = null;
		private static string[] m_deviceNames = null;
		private static uint m_deviceCount = 0;

		// Pointer to the PMMK device used to access properties and methods on this device
		[NonSerialized]
		private PortableDeviceClass m_device;
		private IPortableDeviceValues m_deviceValues;
		private string m_deviceID = String.Empty;
		private string m_deviceName = String.Empty;
		private string m_deviceFirmwareVersion = String.Empty;
		private string m_deviceModel = String.Empty;
		private string m_deviceManufacturer = String.Empty;
		private string m_deviceUniqueID = String.Empty;
		private string m_deviceProtocol = String.Empty;
		private string m_deviceIconFilePath = String.Empty;
		private bool m_WMDRMEnabled = false;

		private int m_storageCount = 0;
		private long[] m_storageCapacityInBytes = null;
		private long[] m_storageFreeInBytes = null;
		private string[] m_storageName = null;
		private string[] m_storageObjectID = null;

		// Path/object lookup tables and folder enumeration state
		private Dictionary<string, string> m_pathToObject = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		private Dictionary<string, string> m_objectToPath = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		private Dictionary<string, string> m_folderContents;
		private bool m_folderRecurse;
		private int m_maxFolderDepth;
		private string m_folderFilter = String.Empty;
		private Guid m_folderContentGuidTypeFilter = Guid.Empty;
		private bool m_folderContentGuidCompareEquals = true;

		private string m_deviceEventCookie = String.Empty;
		[NonSerialized]
		private System.EventHandler m_deviceChanged;
		/// <summary>
		/// Event to handle PMMK device events
		/// </summary>
		public event System.EventHandler DeviceChanged {
			// Synchronized on instance members locks on this, the same lock taken by the
			// folder-enumeration methods.
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add { this.m_deviceChanged += value; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove { this.m_deviceChanged -= value; }
		}

		/// <summary>
		/// The device IDs for all available MTP/PTP devices.
		/// </summary>
		public static string[] DeviceIDs {
			get { return PortableDevice.m_deviceIDs; }
			set { PortableDevice.m_deviceIDs = value; }
		}
		/// <summary>
		/// The hex string version of the device hash values.
		/// </summary>
		/// <remarks>
		/// The hex string version of the device hash values, corresponding
		/// to the DeviceIDs and DeviceNames arrays.  The hash value is calculated
		/// from the device ID by calling GetHashCode and converting the results
		/// to a hex string value.
		/// </remarks>
		public static string[] DeviceIDHashs {
			get { return PortableDevice.m_deviceIDHashs; }
			set { PortableDevice.m_deviceIDHashs = value; }
		}
		/// <summary>
		/// The friendly names for all available devices.
		/// </summary>
		public static string[] DeviceNames {
			get { return PortableDevice.m_deviceNames; }
			set { PortableDevice.m_deviceNames = value; }
		}
		/// <summary>
		/// The number of available MTP/PTP devices.
		/// </summary>
		public static uint DeviceCount {
			get { return PortableDevice.m_deviceCount; }
		}

		/// <summary>
		/// The device ID for this device instance.
		/// </summary>
		public string DeviceID {
			get { return this.m_deviceID; }
			set { this.m_deviceID = value; }
		}

		private PortableDeviceClass Device {
			get { return this.m_device; }
		}

		/// <summary>
		/// Returns true if this device object is ready to use.
		/// </summary>
		/// <returns>True if this device object is ready to use.</returns>
		public bool IsDeviceReady() {
			return this.m_device != null;
		}

		/// <summary>
		/// The number of reported storage objects the device.
		/// </summary>
		public int StorageCount {
			get { return this.m_storageCount; }
		}
		/// <summary>
		/// The capacity, in bytes, of the reported storage objects on the device.
		/// </summary>
		public long[] StorageCapacityInBytes {
			get { return this.m_storageCapacityInBytes; }
		}
		/// <summary>
		/// The amount of avaiable, or free, storage space, in bytes, of the device.
		/// </summary>
		public long GetStorageFreeInBytes(int idx) {
			// A negative value is the stale marker set by StorageFreeSpaceNeedsUpdate. The real
			// value is fetched lazily and cached until the next change. The arrays exist only
			// after UpdateStorageInfo has run; idx indexes the same order as StorageName.
			if (this.m_storageFreeInBytes[idx] < 0) {
				this.m_storageFreeInBytes[idx] = GetStorageFreeSpace(idx);
			}
			return this.m_storageFreeInBytes[idx];
		}

		private void StorageFreeSpaceNeedsUpdate() {
			for (int c = 0; c < this.m_storageFreeInBytes.Length; c++) {
				// -1 cannot be a real free-space value, so it works as the "needs re-read" flag.
				this.m_storageFreeInBytes[c] = -1;
			}
		}

		/// <summary>
		/// The name of the reported storage objects on the device.
		/// </summary>
		public string[] StorageName {
			get { return this.m_storageName; }
		}

		/// <summary>
		/// Get/Set the user name (nickname) for this device.
		/// </summary>
		public string DeviceName {
			get { return this.m_deviceName; }
			set {
				this.SetStringProperty("DEVICE", ref PortableDevicePKeys.WPD_DEVICE_FRIENDLY_NAME, value);
				this.m_deviceName = value;
			}
		}
		/// <summary>
		/// Get the firmware version for this device.
		/// </summary>
		public string DeviceFirmwareVersion {
			get { return this.m_deviceFirmwareVersion; }
		}
		/// <summary>
		/// Get the model string for this device.
		/// </summary>
		public string DeviceModel {
			get { return this.m_deviceModel; }
		}
		/// <summary>
		/// Get the manufacturer string for this device.
		/// </summary>
		public string DeviceManufacturer {
			get { return this.m_deviceManufacturer; }
		}
		/// <summary>
		/// Get the serial number for this device.
		/// </summary>
		public string DeviceUniqueID {
			get { return this.m_deviceUniqueID; }
		}
		/// <summary>
		/// Get the file path of the device icon file.
		/// </summary>
		public string DeviceIconFilePath {
			get {
				try {
					if (String.IsNullOrEmpty(this.m_deviceIconFilePath)) {
						// The icon is cached in the temp folder under the device name. An existing
						// file is reused without copying, and a failed copy leaves an empty path
						// so the next read tries again.
						this.m_deviceIconFilePath = Path.Combine(Path.GetTempPath(), this.m_deviceName);
						if (!File.Exists(this.m_deviceIconFilePath) &&
							!this.CopyDeviceContentToFile("DEVICE", ref PortableDevicePKeys.WPD_RESOURCE_ICON, this.m_deviceIconFilePath)) {
							File.Delete(this.m_deviceIconFilePath);
							this.m_deviceIconFilePath = String.Empty;
						}
					}
				} catch (Exception ex) {
					this.m_deviceIconFilePath = String.Empty;
					if (m_log.IsWarnEnabled) {
						m_log.Warn(ex.Message, ex);
					}
				}
				return this.m_deviceIconFilePath;
			}
		}

		/// <summary>
		/// Get a reference to the Windows Media licence manager.
		/// </summary>
		public static IWMLicManagement WMLicenseManager {
			get { return PortableDevice.m_wmlicManager; }
		}

		/// <summary>
		/// Indicates if this device supports WMDRM,
		/// </summary>
		public bool WMDRMEnabled {
			get { return this.m_WMDRMEnabled; }
		}

		void IPortableDeviceEventCallback.OnEvent(IPortableDeviceValues pEventParameters) {
			Guid eventGuid;
			pEventParameters.GetGuidValue(ref PortableDevicePKeys.WPD_EVENT_PARAMETER_EVENT_ID, out eventGuid);
			if (eventGuid.Equals(PortableDeviceGuids.WPD_EVENT_OBJECT_UPDATED)) {
				// An object on the device was updated or changed.
				this.StorageFreeSpaceNeedsUpdate();
				// Without subscribers, only the free-space cache is marked stale; the path cache
				// is left untouched.
				if (this.m_deviceChanged != null) {
					// Get object name and path...
					string objectID;
					pEventParameters.GetStringValue(ref PortableDevicePKeys.WPD_OBJECT_ID, out objectID);
					PortableDeviceEventArgs args = new PortableDeviceEventArgs(objectID);

					// Remove the current object/path pair, in case the object has been renamed, etc...
					lock (this) {
						this.RemoveObjectIDFromDictionary(objectID);
					}

					// Update all items in this path...
					string parentObjectID = this.GetParentObject(objectID);
					if (!String.IsNullOrEmpty(parentObjectID)) {
						// Re-enumerates only the parent's direct children, with clear set. The
						// clear forces unlimited depth, so the parent's whole subtree is rebuilt.
						this.UpdateDeviceContents(parentObjectID, true, 1);
					}

					// Get path string sans the object id...
					string pathStr = this.FindPathForObject(objectID);

					// Setup the event args and call the event handler....
					args.Path = pathStr;
					args.ObjectChanged = true;
					this.m_deviceChanged(this, args);
				}
			} else if (eventGuid.Equals(PortableDeviceGuids.WPD_EVENT_OBJECT_REMOVED)) {
				// An object was removed from the device...
				this.StorageFreeSpaceNeedsUpdate();
				string objectID;
				pEventParameters.GetStringValue(ref PortableDevicePKeys.WPD_OBJECT_ID, out objectID);
				PortableDeviceEventArgs args = new PortableDeviceEventArgs(objectID);

				string pathStr;
				lock (this) {
					// Get path string sans the object id...
					pathStr = this.FindPathForObject(objectID);

					// Remove all objects in this path...
					this.ClearPathToObjectDictionary(pathStr);
					// Remove the current object/path pair, in case the object has been renamed, etc...
					this.RemoveObjectIDFromDictionary(objectID);
				}

				// Unlike the update and add branches, the cache is cleaned even when nobody is
				// subscribed.
				if (this.m_deviceChanged != null) {
					// Setup the event args and call the event handler....
					args.Path = pathStr;
					args.ObjectRemoved = true;
					this.m_deviceChanged(this, args);
				}
			} else if (eventGuid.Equals(PortableDeviceGuids.WPD_EVENT_OBJECT_ADDED)) {
				// An object was added to the device...
				this.StorageFreeSpaceNeedsUpdate();
				if (this.m_deviceChanged != null) {
					// Get object name and path...
					string objectID;
					pEventParameters.GetStringValue(ref PortableDevicePKeys.WPD_OBJECT_ID, out objectID);

					// Update all items in this path...
					string parentObjectID = this.GetParentObject(objectID);
					// The event is raised only when the parent can be read from the device;
					// without a parent, an add is not reported.
					if (!String.IsNullOrEmpty(parentObjectID)) {
						PortableDeviceEventArgs args = new PortableDeviceEventArgs(objectID);

						// Add the new item(s) in this path...
						this.UpdateDeviceContents(parentObjectID, false, 1);

						// Get path string sans the object id...
						string pathStr = this.FindPathForObject(objectID);

						// Setup the event args and call the event handler....
						args.Path = pathStr;
						args.ObjectAdded = true;
						this.m_deviceChanged(this, args);
					}
				}
			}
		}

		/// <summary>
		/// Creates the global resources needed to interact with Windows Portable Device support.
		/// </summary>
		public static void CreatePortableDeviceManager() {
			PortableDevice.m_deviceMgr = new PortableDeviceManagerClass();
			if (PortableDevice.m_portableDeviceDataStreamHelper == null) {
				PortableDevice.m_portableDeviceDataStreamHelper = PmmkKernel.PortableDeviceDataStreamHelper;
			}
			try {
				// The WMDM wrapper and license manager are never created while a debugger is
				// attached; a device then always opens with WMDRMEnabled false.
				if (!Debugger.IsAttached) {
					if (PortableDevice.m_wmdmWrapper == null) {
						PortableDevice.m_wmdmWrapper = PmmkKernel.WMDMWrapper;
					}
					if (PortableDevice.m_wmlicManager == null) {
						PortableDevice.m_wmlicManager = PmmkKernel.WMLicManager;
					}
				}
			} catch (Exception e) {
				m_log.Info("WMDM wrapper could not be initialized.", e);
				PortableDevice.m_wmdmWrapper = null;
				PortableDevice.m_wmlicManager = null;
			}
		}

		/// <summary>
		/// Closes any global resources needed to interact with Windows Portable Device support.
		/// </summary>
		public static void ClosePortableDeviceManager() {
			if (PortableDevice.m_deviceMgr != null) {
				PortableDevice.m_deviceMgr = null;
			}
			PortableDevice.m_wmdmWrapper = null;
			PortableDevice.m_wmlicManager = null;
			PortableDevice.m_portableDeviceDataStreamHelper = null;
		}

		/// <summary>
		/// Refresh the list of available WPD-enabled devices.
		/// </summary>
		/// <param name="currentDeviceID">The current device ID, if any.</param>
		/// <returns>The zero-based index of the current device ID, or -1 if not found.</returns>
		public static int RefreshPortableDeviceList(string currentDeviceID) {
			int idx = -1;
			// Make sure there is a global device manager
			PortableDevice.CreatePortableDeviceManager();
			if (PortableDevice.m_deviceMgr != null) {
				// First, get a count of the WPD-enabled devices...
				PortableDevice.m_deviceCount = 1;
				PortableDevice.m_deviceMgr.GetDevices(null, ref PortableDevice.m_deviceCount);
				if (PortableDevice.m_deviceCount > 0) {
					PortableDevice.m_deviceIDs = new string[PortableDevice.m_deviceCount];
					PortableDevice.m_deviceIDHashs = new string[PortableDevice.m_deviceCount];
					PortableDevice.m_deviceNames = new string[PortableDevice.m_deviceCount];
					PortableDevice.m_deviceMgr.GetDevices(PortableDevice.m_deviceIDs, ref PortableDevice.m_deviceCount);
					for (int c = 0; c < PortableDevice.m_deviceCount; c++) {
						PortableDevice.m_deviceNames[c] = PortableDevice.GetNameForDevice(PortableDevice.m_deviceIDs[c]);
						// Hex of the string hash code. Example: a hash of -1 becomes "FFFFFFFF",
						// and a hash of 255 becomes "FF" (no padding).
						PortableDevice.m_deviceIDHashs[c] = PortableDevice.m_deviceIDs[c].GetHashCode().ToString("X");
						if (!String.IsNullOrEmpty(currentDeviceID) && currentDeviceID.Equals(PortableDevice.m_deviceIDs[c])) {
							idx = c;
						}
					}
					// Returns -1 when currentDeviceID is empty or not among the devices found.
					return (idx);
				}
			}
			return (idx);
		}

		/// <summary>
		/// Returns the name for the given device ID.
		/// </summary>
		/// <param name="deviceID">A device ID fetched with RefreshPortableDeviceList.</param>
		/// <returns>The name for the given device ID.</returns>
		public static string GetNameForDevice(string deviceID) {
			if (PortableDevice.m_deviceMgr == null) {
				PortableDevice.CreatePortableDeviceManager();
			}
			if (PortableDevice.m_deviceMgr != null) {
				StringBuilder friendlyName = new StringBuilder(String.Empty);
				try {
					uint friendlyNameLength = 0;
					// The first call with a null buffer returns the required length, which
					// includes the trailing null. The second call fills the buffer.
					PortableDevice.m_deviceMgr.GetDeviceFriendlyName(deviceID, null, ref friendlyNameLength);
					ushort[] friendlyNameSBuilder = new ushort[friendlyNameLength];
					PortableDevice.m_deviceMgr.GetDeviceFriendlyName(deviceID, friendlyNameSBuilder, ref friendlyNameLength);
					// NUL characters are dropped, so the terminator never reaches the name.
					foreach (ushort c in friendlyNameSBuilder) {
						if (c != 0) {
							friendlyName.Append((char)c);
						}
					}
				} catch (Exception ex) {
					if (m_log.IsWarnEnabled) {
						m_log.Warn(ex.Message, ex);
					}
				}
				return (friendlyName.ToString());
			}
			// Returned when no device manager could be created.
			return (String.Empty);
		}

		/// <summary>
		/// Opens the PMMK device driver.
		/// </summary>
		/// <param name="deviceID">A device ID fetched with RefreshPortableDeviceList.</param>
		/// <param name="hookEvents">True to hook events, false to ignore events.</param>
		public bool OpenPortableDevice(string deviceID, bool hookEvents) {
			// First close the current device, if any...
			this.ClosePortableDevice();

			// Create new device object
			this.m_device = new PortableDeviceClass();
			// The client identification is built once per instance and reused on every open.
			if (this.m_deviceValues == null) {
				this.m_deviceValues = (IPortableDeviceValues)new PortableDeviceValuesClass();
				this.m_deviceValues.SetStringValue(ref PortableDevicePKeys.WPD_CLIENT_NAME, Application.ProductName);
				this.m_deviceValues.SetUnsignedIntegerValue(ref PortableDevicePKeys.WPD_CLIENT_MAJOR_VERSION, 1);
				this.m_deviceValues.SetUnsignedIntegerValue(ref PortableDevicePKeys.WPD_CLIENT_MINOR_VERSION, 0);
				this.m_deviceValues.SetUnsignedIntegerValue(ref PortableDevicePKeys.WPD_CLIENT_REVISION, 2);
			}
			if (PortableDevice.m_wmdmWrapper != null) {
				// The wrapper may add its own values before Open and removes them again after its
				// OpenDevice call.
				PortableDevice.m_wmdmWrapper.InitializeDeviceValues(this.m_deviceValues);
			}
			this.m_deviceID = deviceID;
			this.m_device.Open(
				this.m_deviceID,
				this.m_deviceValues
			);
			// An OpenDevice failure is taken to mean the device has no WM DRM; the open itself
			// still proceeds.
			if (PortableDevice.m_wmdmWrapper != null) {
				try {
					PortableDevice.m_wmdmWrapper.OpenDevice(this.m_device,
						this.m_deviceValues);
					this.m_WMDRMEnabled = true;

				} catch (Exception ex) {
					m_log.Info("WMDM wrapper OpenDevice failed - assuming device is not WM DRM enabled.", ex);
					this.m_WMDRMEnabled = false;
				}
				PortableDevice.m_wmdmWrapper.CleanDeviceValues(this.m_deviceValues);
			}

			this.UpdateDeviceInfo();
			// The device name maps to "DEVICE", the root of every cached path.
			this.AddPathToDictionary(this.m_deviceName, "DEVICE");
			// Device info has to be read first, because the protocol string comes from it. Any
			// device whose protocol does not start with "MTP" is closed again, and the call
			// returns false.
			if (!this.m_deviceProtocol.StartsWith("MTP")) {
				// We only support MTP
				this.ClosePortableDevice();
				return (false);
			}
			this.UpdateStorageInfo();

			// Only event-hooked opens reset the path cache. Other opens keep the entries of a
			// previously opened device.
			if (hookEvents) {
				// Clear the path-to-object table, if necessary.
				this.m_pathToObject.Clear();
				this.m_objectToPath.Clear();
				this.AddPathToDictionary(this.m_deviceName, "DEVICE");
				// Set up the callback and advise the device
				// of the callback address
				if (String.IsNullOrEmpty(this.m_deviceEventCookie)) {
					this.m_device.Advise(0, this, null, out this.m_deviceEventCookie);
				}
			}

			return (true);
		}

		/// <summary>
		/// Closes the PMMK device driver.
		/// </summary>
		public void ClosePortableDevice() {
			if (this.m_device != null) {
				if (PortableDevice.m_wmdmWrapper != null) {
					// The wrapper is closed before the WPD device it wraps.
					PortableDevice.m_wmdmWrapper.CloseDevice(this.m_device);
				}
				if (!String.IsNullOrEmpty(this.m_deviceEventCookie)) {
					// Unadvise needs the device still open, so it runs before Close.
					this.m_device.Unadvise(this.m_deviceEventCookie);
					this.m_deviceEventCookie = String.Empty;
				}
				this.m_device.Close();
				this.m_device = null;
				// The cached icon file is deleted with the device, so the next open fetches it
				// again.
				if (!String.IsNullOrEmpty(this.m_deviceIconFilePath)) {
					File.Delete(this.m_deviceIconFilePath);
					this.m_deviceIconFilePath = String.Empty;
				}
			}
		}

		/// <summary>
		/// Convertion function to convert a string to an inner prop variant type structure.
		/// </summary>
		/// <param name="value">The string value to convert.</param>
		/// <param name="propvarValue">The converted value.</param>
		public static void StringToInnerPropVariant(string value, out tag_inner_PROPVARIANT propvarValue) {
			// Uses a temporary values bag only to let WPD build a string PROPVARIANT; the
			// WPD_OBJECT_ID key is just a carrier.
			IPortableDeviceValues propValues = (IPortableDeviceValues)new PortableDeviceValuesClass();
			propValues.SetStringValue(ref PortableDevicePKeys.WPD_OBJECT_ID, value);
			propValues.GetValue(ref PortableDevicePKeys.WPD_OBJECT_ID, out propvarValue);
		}

		/// <summary>
		/// Return a list of all supported properties on the device.
		/// </summary>
		/// <param name="objectID">The device object ID to examine.</param>
		/// <returns>A list of all supported properties on the given device object.</returns>
		public IPortableDeviceKeyCollection GetSupportedPropertyKeys(string objectID) {
			IPortableDeviceKeyCollection objectProperties = null;
			try {
				lock (this.m_device) {
					IPortableDeviceContent content;
					IPortableDeviceProperties properties;

					this.m_device.Content(out content);
					content.Properties(out properties);
					properties.GetSupportedProperties(objectID, out objectProperties);
				}
			} catch (Exception ex) {
				if (m_log.IsWarnEnabled) {
					m_log.Warn(ex.Message, ex);
				}
			}
			return (objectProperties);
		}

		/// <summary>
		/// Return a list of all writable properties on the device.
		/// </summary>
		/// <param name="objectID">The device object ID to examine.</param>
		/// <returns>A list of all writable properties on the given device object.</returns>
		public List<_tagpropertykey> GetWritablePropertyKeys(string objectID) {
			IPortableDeviceKeyCollection objectProperties = null;
			List<_tagpropertykey> writableProperties = new List<_tagpropertykey>();
			try {
				lock (this.m_device) {
					IPortableDeviceContent content;
					IPortableDeviceProperties properties;

					this.m_device.Content(out content);
					content.Properties(out properties);
					properties.GetSupportedProperties(objectID, out objectProperties);
					uint propertyCount = 0;
					objectProperties.GetCount(ref propertyCount);
					// Each key needs its own attribute query, so the number of device round trips
					// equals the number of supported properties.
					for (uint c = 0; c < propertyCount; c++) {
						_tagpropertykey keyTemp = new _tagpropertykey();
						objectProperties.GetAt(c, ref keyTemp);
						IPortableDeviceValues attributes = (IPortableDeviceValues)new PortableDeviceValuesClass();
						properties.GetPropertyAttributes(objectID, ref keyTemp, out attributes);
						int canWrite = 0;
						attributes.GetBoolValue(ref PortableDevicePKeys.WPD_PROPERTY_ATTRIBUTE_CAN_WRITE, out canWrite);
						// WPD returns the boolean as an int; any non-zero value means writable.
						if (canWrite != 0) {
							writableProperties.Add(keyTemp);
						}
					}
				}
			} catch (Exception ex) {
				if (m_log.IsWarnEnabled) {
					m_log.Warn(ex.Message, ex);
				}
			}
			return (writableProperties);
		}

		/// <summary>
		/// Return all properties on the device, for the given object ID.
		/// </summary>
		/// <param name="objectID">The device object ID to examine.</param>
		/// <returns>All properties on the device, for the given object ID.</returns>
		public IPortableDeviceValues GetAllProperties(string objectID) {
			IPortableDeviceValues objectProperties = null;
			try {
				lock (this.m_device) {
					IPortableDeviceContent content;
					IPortableDeviceProperties properties;
					IPortableDeviceKeyCollection keysToRead;

					this.m_device.Content(out content);
					content.Properties(out properties);
					properties.GetSupportedProperties(objectID, out keysToRead);
					properties.GetValues(objectID, keysToRead, out objectProperties);
				}
			} catch (Exception ex) {
				if (m_log.IsWarnEnabled) {
					m_log.Warn(ex.Message, ex);
				}
			}
			return (objectProperties);
		}

		/// <summary>
		/// Sets values for all writable properties for the given object ID.
		/// </summary>
		/// <param name="objectID">The device object ID to modify.</param>
		/// <param name="propValues">Propert values to set.</param>
		public void SetAllProperties(string objectID, ref IPortableDeviceValues propValues) {
			try {
				lock (this.m_device) {
					IPortableDeviceContent content;
					IPortableDeviceProperties properties;
					IPortableDeviceValues resultsValues;

					this.m_device.Content(out content);
					content.Properties(out properties);
					properties.SetValues(objectID, propValues, out resultsValues);
				}
			} catch (Exception ex) {
				if (m_log.IsWarnEnabled) {
					m_log.Warn(ex.Message, ex);
				}
			}
		}

		private void GetPropDict(ref IPortableDeviceValues values, out Dictionary<string, string> propDict) {
			Type propGuids = typeof(PortableDeviceGuids);
			FieldInfo[] propGuidInfo = propGuids.GetFields();
			Type propKeys = typeof(PortableDevicePKeys);
			FieldInfo[] propKeysInfo = propKeys.GetFields();

			propDict = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

			uint pCount = 0;
			values.GetCount(ref pCount);
			for (uint c = 0; c < pCount; c++) {
				_tagpropertykey key = new _tagpropertykey();
				tag_inner_PROPVARIANT pValue = new tag_inner_PROPVARIANT();
				values.GetAt(c, ref key, ref pValue);
				PropVariant propVariant = new PropVariant();
				propVariant.InnerPropVariant = pValue;

				foreach (FieldInfo fiKey in propKeysInfo) {
					// Every field of PortableDevicePKeys is compared by reflection for each value,
					// so the cost grows with values times keys.
					if (fiKey.GetValue(null).Equals(key)) {
						// GUID values are shown by the name of the matching PortableDeviceGuids
						// field. A GUID with no matching field leaves the key out of the
						// dictionary.
						if (propVariant.VariantType == VARENUM.VT_CLSID) {
							Guid g = propVariant.Guid;
							foreach (FieldInfo fiVal in propGuidInfo) {
								if (fiVal.GetValue(null).Equals(g)) {
									// Dictionary.Add throws on a duplicate key name; the caller
									// catches this and returns false.
									propDict.Add(fiKey.Name, fiVal.Name);
									break;
								}
							}
						} else {
							propDict.Add(fiKey.Name, propVariant.ToString());
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns the values for all the properties, for a given object on the device.
		/// </summary>
		/// <param name="objectID">The device object ID to examine.</param>
		/// <param name="propDict">Dictionary of property name-value pairs.</param>
		public bool GetAllProperties(string objectID, out Dictionary<string, string> propDict) {
			bool didGetProperties = false;

			propDict = null;

			try {
				IPortableDeviceValues values = this.GetAllProperties(objectID);
				// If GetAllProperties returned null, GetPropDict throws, and this method returns
				// false with propDict null.
				this.GetPropDict(ref values, out propDict);
				didGetProperties = true;
			} catch (Exception ex) {
				if (m_log.IsWarnEnabled) {
					m_log.Warn(ex.Message, ex);
				}
			}
			return (didGetProperties);
		}

		/// <summary>
		/// Sets the given property to the new value given, for the given object ID, on the device.
		/// </summary>
		/// <param name="objectID">The device object ID to examine.</param>
		/// <param name="propKey">The property to query.</param>
		/// <param name="newValue">The new property value.</param>
		public void SetProperty(string objectID, ref _tagpropertykey propKey, ref PropVariant propValue) {
			try {
				lock (this.m_device) {
					IPortableDeviceContent content;
					IPortableDeviceProperties properties;
					IPortableDeviceValues propValues, resultsValues;

					this.m_device.Content(out content);
					content.Properties(out properties);
					propValues = (IPortableDeviceValues)new PortableDeviceValuesClass();
					tag_inner_PROPVARIANT innerValue = propValue.InnerPropVariant;
					propValues.SetValue(ref propKey, ref innerValue);
					properties.SetValues(objectID, propValues, out resultsValues);
				}
			} catch (Exception ex) {
				if (m_log.IsWarnEnabled) {
					m_log.Warn(ex.Message, ex);
				}
			}
		}

		/// <summary>
		/// Sets the given string property to the new value given, for the given object ID, on the device.
		/// </summary>
		/// <param name="objectID">The device object ID to examine.</param>
		/// <param name="propKey">The property key to look for.</param>
		/// <param name="newStrValue">The new string propert value.</param>
		public void SetStringProperty(string objectID, ref _tagpropertykey propKey, string newStrValue) {
			try {
				lock (this.m_device) {
					IPortableDeviceContent content;
					IPortableDeviceProperties properties;
					IPortableDeviceValues propValues, resultsValues;

					this.m_device.Content(out content);
					content.Properties(out properties);
					propValues = (IPortableDeviceValues)new PortableDeviceValuesClass();
					propValues.SetStringValue(ref propKey, newStrValue);
					properties.SetValues(objectID, propValues, out resultsValues);
				}
			} catch (Exception ex) {
				if (m_log.IsWarnEnabled) {
					m_log.Warn(ex.Message, ex);
				}
			}
		}

		/// <summary>
		/// Returns the value for the given string property, for the given object ID, on the device.
		/// </summary>
		/// <param name="objectID">The device object ID to examine.</param>
		/// <param name="propKey">The property key to look for.</param>
		/// <param name="propValue">The propert value.</param>
		public void GetStringProperty(string objectID, ref _tagpropertykey propKey, ref string propValue) {
			try {
				lock (this.m_device) {
					IPortableDeviceContent content;
					IPortableDeviceProperties properties;
					IPortableDeviceValues propValues;
					IPortableDeviceKeyCollection key;

					this.m_device.Content(out content);
					content.Properties(out properties);
					key = (IPortableDeviceKeyCollection)new PortableDeviceKeyCollectionClass();
					key.Add(ref propKey);
					properties.GetValues(objectID, key, out propValues);
					propValues.GetStringValue(ref propKey, out propValue);
				}
			} catch (Exception ex) {
				if (m_log.IsWarnEnabled) {
					m_log.Warn(ex.Message, ex);
				}
			}
		}

		/// <summary>
		/// Returns the value for the given property, for the given object ID, on the device.
		/// </summary>
		/// <param name="objectID">The device object ID to examine.</param>
		/// <param name="propKey">The property to query.</param>
		/// <returns>The prop variant value for the given property.</returns>
		public PropVariant GetProperty(string objectID, _tagpropertykey propertyKey) {
			PropVariant propertyValue = new PropVariant();
			try {
				lock (this.m_device) {
					IPortableDeviceContent content;
					IPortableDeviceProperties properties;
					IPortableDeviceKeyCollection keys;
					IPortableDeviceValues values;
					tag_inner_PROPVARIANT innerValue;

					this.m_device.Content(out content);
					content.Properties(out properties);
					keys = (IPortableDeviceKeyCollection)new PortableDeviceKeyCollectionClass();
					keys.Add(ref propertyKey);
					properties.GetValues(objectID, keys, out values);
					values.GetValue(ref propertyKey, out innerValue);
					propertyValue.InnerPropVariant = innerValue;
				}
			} catch (Exception ex) {
				if (m_log.IsWarnEnabled) {
					m_log.Warn(ex.Message, ex);
				}
			}
			return (propertyValue);
		}

		/// <summary>
		/// Return the friendly name (i.e. the filename) for the given object at the given path in the device.
		/// </summary>
		/// <param name="objectID">The device object ID to examine.</param>
		/// <returns>The friendly name for the given object.</returns>
		private string GetFriendlyNameForObject(string objectID) {
			string friendlyName = objectID;
			try {
				IPortableDeviceValues propValues = this.GetAllProperties(objectID);
				Guid objectTypeGuid;
				// Functional objects (root, storages) have no original file name, so their display
				// name is used instead. If the read fails, the object ID itself serves as the
				// name.
				propValues.GetGuidValue(ref PortableDevicePKeys.WPD_OBJECT_CONTENT_TYPE, out objectTypeGuid);
				if (objectTypeGuid.Equals(PortableDeviceGuids.WPD_CONTENT_TYPE_FUNCTIONAL_OBJECT)) {
					propValues.GetStringValue(ref PortableDevicePKeys.WPD_OBJECT_NAME, out friendlyName);
				} else {
					propValues.GetStringValue(ref PortableDevicePKeys.WPD_OBJECT_ORIGINAL_FILE_NAME, out friendlyName);
				}
			} catch (Exception ex) {
				if (m_log.IsWarnEnabled) {
					m_log.Warn(ex.Message, ex);
				}
			}
			return (friendlyName);
		}
		/// <summary>
		/// Type definition for EnumerateDeviceContents callback delegate.
		/// </summary>
		/// <param name="objectID">The enumerated COM Object ID.</param>
		/// <param name="depthLevel">The number of recursive calls that have been made since the starting objectID.</param>
		/// <param name="path">The path to the enumerated file or folder.</param>
		/// <returns>Returns true to continue, false to terminate.</returns>
		public delegate bool EnumerateContentsDelegate(string objectID, int depthLevel, string path);
		/// <summary>
		/// Recursive enumeration function that returns all objects on the device.
		/// </summary>
		/// <param name="parentID">The parent object to start the enumeration.</param>
		/// <param name="depthLevel">The current recursive depthLevel.  Start this call with depthLevel = 0.</param>
		/// <param name="pathToParent">The path of the parent object.</param>
		/// <param name="content">Interface pointer to the IPortableDeviceContent interface.</param>
		/// <param name="enumCallback">The callback that handles each enumerated object.</param>
		/// <returns>True to continue, false to terminate.</returns>
		private bool Enumerate(string parentID, int depthLevel, string pathToParent, ref IPortableDeviceContent content, ref EnumerateContentsDelegate enumCallback) {
			bool result = true;
			IEnumPortableDeviceObjectIDs ppEnum;

			// First, enumerate all files in the parentID path...
			content.EnumObjects(0, parentID, null, out ppEnum);
			// Next sets numFetched to 0 once the enumerator is exhausted, so it has to start
			// non-zero for the loop to run even once. A callback that returns false also ends the
			// loop.
			uint numFetched = 1; // For this purpose, value of 1 is needed to start.
			while (numFetched > 0 && result != false) {
				string objID;
				ppEnum.Next(1, out objID, ref numFetched);
				if (numFetched > 0) {
					string objPath = Path.Combine(pathToParent, this.GetFriendlyNameForObject(objID));
					result = enumCallback(objID, depthLevel, objPath);
				}
			}

			// Now do the same, but look for sub-folders...
			content.EnumObjects(0, parentID, null, out ppEnum);
			// Reset to 1 for the same reason as the first pass; the second pass needs a fresh
			// enumerator and a non-zero count to start.
			numFetched = 1; // For this purpose, value of 1 is needed to start.
			while (numFetched > 0 && result != false) {
				string objID;
				ppEnum.Next(1, out objID, ref numFetched);
				if (numFetched > 0) {
					string objPath = Path.Combine(pathToParent, this.GetFriendlyNameForObject(objID));
					result = this.Enumerate(objID, depthLevel + 1, objPath, ref content, ref enumCallback);
				}
			}
			return (result);
		}
		/// <summary>
		/// Wrapper for recursive call of Enumerate that sets up the device object content.
		/// </summary>
		/// <param name="parentID">The parent object to start the enumeration.</param>
		/// <param name="enumCallback">The callback that handles each enumerated object.</param>
		/// <param name="pathToParent">The path to this parent object as a string.</param>
		public void EnumerateDeviceContents(string parentObjectID, string pathToParent, ref EnumerateContentsDelegate enumCallback) {
			if (this.m_device != null) {
				lock (this.m_device) {
					int depthLevel = 0;
					// An empty parent means start from the root. The root itself is reported as
					// "DEVICE" at depth 0, and its children start at depth 1. Depth limits
					// therefore count the root as a level.
					if (string.IsNullOrEmpty(parentObjectID)) {
						// Provide initial info for root object...
						parentObjectID = "DEVICE";
						pathToParent = this.m_deviceName;
						enumCallback("DEVICE", depthLevel, parentObjectID);
						depthLevel++;
					}
					// Without a known path, children would be combined onto an empty string; the
					// path is rebuilt from the object's parents instead.
					if (String.IsNullOrEmpty(pathToParent)) {
						pathToParent = this.BuildPathForObject(parentObjectID);
					}
					IPortableDeviceContent content;
					this.m_device.Content(out content);
					this.Enumerate(parentObjectID, depthLevel, pathToParent, ref content, ref enumCallback);
				}
			}
		}
		private string BuildPathForObject(string objectID) {
			string path = this.FindPathForObject(objectID);
			if (!String.IsNullOrEmpty(path)) {
				return (path);
			}
			if (objectID.Equals("DEVICE")) {
				return (this.m_deviceName);
			}
			string parentID = this.GetParentObject(objectID);
			if (String.IsNullOrEmpty(parentID)) {
				return (this.m_deviceName);
			}
			return (Path.Combine(this.BuildPathForObject(parentID), this.GetFriendlyNameForObject(objectID)));
		}
		/// <summary>
		/// Returns the object associated with the given path string.
		/// </summary>
		/// <param name="pathString">The full path to the desired object.</param>
		/// <returns>The object associated with the given path string.</returns>
		private string FindObjectByPathInternal(string pathString) {
			if (String.IsNullOrEmpty(pathString)) {
				return (String.Empty);
			}
			if (this.m_pathToObject.ContainsKey(pathString)) {
				return (this.m_pathToObject[pathString]);
			}
			return (String.Empty);
		}
		/// <summary>
		/// Returns the object associated with a given path string.
		/// </summary>
		/// <param name="path">The full path to the desired object.</param>
		/// <returns>The object associated with the given path string.</returns>
		public string FindObjectByPath(string path) {
			string objectID = this.FindObjectByPathInternal(path);
			if (!String.IsNullOrEmpty(objectID)) {
				return (objectID);
			}
			// Okay, some other path-based function above us should be able to find
			// the object we need...
			if (!String.IsNullOrEmpty(path)) {
				// Walks up the path until some ancestor is cached, then enumerates that ancestor
				// one level (maxDepth 0) and tries the lookup again. Each level of the recursion
				// fills in one more level on the way back down. Path.GetDirectoryName of a root
				// path gives null or empty, which ends the recursion.
				string temp = this.FindObjectByPath(Path.GetDirectoryName(path));
				if (!String.IsNullOrEmpty(temp)) {
					// Update the device contents, just one level as we only need
					// the objectID in question.
					this.UpdateDeviceContents(temp, false, 0);
					objectID = FindObjectByPathInternal(path);
				}
			}
			return (objectID);
		}
		/// <summary>
		/// Returns the path for the given object, if any.
		/// </summary>
		/// <param name="objectID">The object to query.</param>
		/// <returns>The full path for the given object.</returns>
		public string FindPathForObject(string objectID) {
			if (m_objectToPath.ContainsKey(objectID)) {
				return m_objectToPath[objectID];
			}
			return (String.Empty);
		}
		/// <summary>
		/// Adds a path/guid string pair to the internal device dictionary.
		/// </summary>
		/// <param name="pathString">The full path string of a device object.</param>
		/// <param name="objectID">The device object ID for the object.</param>
		public void AddPathToDictionary(string pathString, string objectID) {
			// Is the pathString already added?
			if (!this.m_pathToObject.ContainsKey(pathString)) {
				this.m_pathToObject.Add(pathString, objectID);
			} else {
				// Update the existing path info...
				this.m_pathToObject[pathString] = objectID;
			}
			if (!this.m_objectToPath.ContainsKey(objectID)) {
				this.m_objectToPath.Add(objectID, pathString);
			} else {
				this.m_objectToPath[objectID] = pathString;
			}
		}
		/// <summary>
		/// Removes a path/object string pair from the internal device dictionary.
		/// </summary>
		/// <param name="pathString">The full path string of a device object.</param>
		/// <param name="objectID">The device object ID to query.</param>
		private void RemovePathObjectPairFromDictionary(string pathString, string objectID) {
			if (this.m_pathToObject.ContainsKey(pathString)) {
				// Is the pathString already added?
				this.m_pathToObject.Remove(pathString);
			}
			if (this.m_objectToPath.ContainsKey(objectID)) {
				this.m_objectToPath.Remove(objectID);
			}
		}
		/// <summary>
		/// Removes a path string from the internal device dictionary.
		/// </summary>
		/// <param name="pathString">The full path string of a device object.</param>
		private void RemovePathFromDictionary(string pathString) {
			if (this.m_pathToObject.ContainsKey(pathString)) {
				// Is the pathString already added?
				string objectID = this.m_pathToObject[pathString];
				this.m_pathToObject.Remove(pathString);
				if (this.m_objectToPath.ContainsKey(objectID)) {
					this.m_objectToPath.Remove(objectID);
				}
			}
		}
		/// <summary>
		/// Removes an object guid string from the internal device dictionary.
		/// </summary>
		/// <param name="objectID">The device object ID for the object.</param>
		private void RemoveObjectIDFromDictionary(string objectID) {
			if (this.m_objectToPath.ContainsKey(objectID)) {
				string pathString = this.m_objectToPath[objectID];
				this.m_objectToPath.Remove(objectID);
				if (this.m_pathToObject.ContainsKey(pathString)) {
					this.m_pathToObject.Remove(pathString);
				}
			}
		}

		/// <summary>
		/// Updates the storage array portion of the internal device object to account for the
		/// current devices available hard disks, removable media filesystems and memory devices.
		/// </summary>
		private void UpdateStorageInfo() {
			if (this.m_device == null) { return; }
			try {
				// Find any objects in the root folder...
				Dictionary<string, string> rootObjContents = this.GetChildrenOfObjectID("DEVICE");

				ArrayList name = new ArrayList();
				ArrayList id = new ArrayList();
				ArrayList cap = new ArrayList();
				ArrayList free = new ArrayList();
				foreach (KeyValuePair<string, string> child in rootObjContents) {
					// Look for any root-level storage objects..
					string objID = child.Value;
					IPortableDeviceValues objProps = this.GetAllProperties(objID);
					Guid propValue;
					objProps.GetGuidValue(ref PortableDevicePKeys.WPD_OBJECT_CONTENT_TYPE, out propValue);
					if (propValue.Equals(PortableDeviceGuids.WPD_CONTENT_TYPE_FUNCTIONAL_OBJECT)) {
						// It's a functional object, might be storage...
						objProps.GetGuidValue(ref PortableDevicePKeys.WPD_FUNCTIONAL_OBJECT_CATEGORY, out propValue);
						if (propValue.Equals(PortableDeviceGuids.WPD_FUNCTIONAL_CATEGORY_STORAGE)) {
							// It's storage!
							int access = 0;
							objProps.GetSignedIntegerValue(ref PortableDevicePKeys.WPD_STORAGE_ACCESS_CAPABILITY, out access);
							// Add only read-write devices..
							if (access == 0) {
								id.Add(objID);
								string objName;
								objProps.GetStringValue(ref PortableDevicePKeys.WPD_OBJECT_NAME, out objName);
								name.Add(objName);
								ulong objProp;
								objProps.GetUnsignedLargeIntegerValue(ref PortableDevicePKeys.WPD_STORAGE_CAPACITY, out objProp);
								// The device reports unsigned 64-bit sizes; they are stored as
								// long, so a value above long.MaxValue would turn negative.
								cap.Add((long)objProp);
								objProps.GetUnsignedLargeIntegerValue(ref PortableDevicePKeys.WPD_STORAGE_FREE_SPACE_IN_BYTES, out objProp);
								free.Add((long)objProp);
							}
						}
					}
				}
				// The arrays are replaced only when the whole scan succeeds; on an exception the
				// previous storage info stays in place.
				this.m_storageCount = name.Count;
				this.m_storageCapacityInBytes = (long[])cap.ToArray(typeof(long));
				this.m_storageFreeInBytes = (long[])free.ToArray(typeof(long));
				this.m_storageName = (string[])name.ToArray(typeof(string));
				this.m_storageObjectID = (string[])id.ToArray(typeof(string));
			} catch (Exception ex) {
				if (m_log.IsWarnEnabled) {
					m_log.Warn(ex.Message, ex);
				}
			}
		}

		/// <summary>
		/// Returns the amount of free space, in bytes, for the given storage device index.
		/// </summary>
		/// <param name="idx">The storage device to query.</param>
		/// <returns>The amount of free space, in bytes, for the given storage device index.</returns>
		private long GetStorageFreeSpace(int idx) {
			// Returns 0 when the device query fails, which is not the -1 stale marker, so a failed
			// read is cached as zero free bytes.
			long freeBytes = 0;
			try {
				freeBytes = this.GetProperty(this.m_storageObjectID[idx],
					PortableDevicePKeys.WPD_STORAGE_FREE_SPACE_IN_BYTES).longValue;
			} catch (Exception ex) {
				if (m_log.IsWarnEnabled) {
					m_log.Warn(ex.Message, ex);
				}
			}
			return (freeBytes);
		}

		/// <summary>
		/// Updates the characteristic info portion of the internal device object.
		/// </summary>
		private void UpdateDeviceInfo() {
			if (this.m_device == null) { return; }
			IPortableDeviceValues objProps = this.GetAllProperties("DEVICE");
			try {
				objProps.GetStringValue(ref PortableDevicePKeys.WPD_DEVICE_FRIENDLY_NAME, out this.m_deviceName);
			} catch (Exception ex) {
				this.m_deviceName = String.Empty;
				if (m_log.IsWarnEnabled) {
					m_log.Warn(ex.Message, ex);
				}
			}
			try {
				objProps.GetStringValue(ref PortableDevicePKeys.WPD_DEVICE_FIRMWARE_VERSION, out this.m_deviceFirmwareVersion);
			} catch (Exception ex) {
				this.m_deviceFirmwareVersion = String.Empty;
				if (m_log.IsWarnEnabled) {
					m_log.Warn(ex.Message, ex);
				}
			}
			try {
				objProps.GetStringValue(ref PortableDevicePKeys.WPD_DEVICE_MODEL, out this.m_deviceModel);
			} catch (Exception ex) {
				this.m_deviceModel = String.Empty;
				if (m_log.IsWarnEnabled) {
					m_log.Warn(ex.Message, ex);
				}
			}
			try {
				objProps.GetStringValue(ref PortableDevicePKeys.WPD_DEVICE_MANUFACTURER, out this.m_deviceManufacturer);
			} catch (Exception ex) {
				this.m_deviceManufacturer = String.Empty;
				if (m_log.IsWarnEnabled) {
					m_log.Warn(ex.Message, ex);
				}
			}
			try {
				objProps.GetStringValue(ref PortableDevicePKeys.WPD_DEVICE_SERIAL_NUMBER, out this.m_deviceUniqueID);
			} catch (Exception ex) {
				this.m_deviceUniqueID = String.Empty;
				if (m_log.IsWarnEnabled) {
					m_log.Warn(ex.Message, ex);
				}
			}
			try {
				objProps.GetStringValue(ref PortableDevicePKeys.WPD_DEVICE_PROTOCOL, out this.m_deviceProtocol);
			} catch (Exception ex) {
				this.m_deviceProtocol = String.Empty;
				if (m_log.IsWarnEnabled) {
					m_log.Warn(ex.Message, ex);
				}
			}
		}

		/// <summary>
		/// Callback function to recursively build the path-to-device dictionary.
		/// </summary>
		/// <param name="objectID">A tag_inner_PROPVARIANT value representing the device path to query.</param>
		/// <param name="depthLevel">The recursive depth-level, in case we need to terminate at a certain depth.</param>
		/// <param name="path">The path of the file or folder enumerated.</param>
		/// <returns>True to continue enumerating, false to terminate.</returns>
		private bool BuildPathToObjectDictionary(string objectID, int depthLevel, string path) {
			// A negative m_maxFolderDepth means unlimited depth. Returning false ends the whole
			// enumeration, because Enumerate passes the result up. Example: with maxDepth 1,
			// levels 0 and 1 are recorded, and the first level-2 callback stops everything.
			if (this.m_maxFolderDepth >= 0 && depthLevel > this.m_maxFolderDepth) {
				return (false);
			}
			this.AddPathToDictionary(path, objectID);
			return (true);
		}



		/// <summary>
		/// Clears the when given a folderPath, all objects within that folder path.
		/// </summary>
		/// <param name="folderPath">The folder path to clear, recursively.</param>
		private void ClearFolderPathInDictionary(string folderPath) {
			if (String.IsNullOrEmpty(folderPath)) { return; }
			// Keys are copied to an array first, because removing entries from a Dictionary while
			// enumerating its Keys throws.
			string[] paths = new string[this.m_pathToObject.Count];
			// Make an array that holds all of the current keys in the dictionary...
			this.m_pathToObject.Keys.CopyTo(paths, 0);
			foreach (string pathToCheck in paths) {
				// For each of these paths, see if the directory name of the path
				// matches the folderPath...
				string d = Path.GetDirectoryName(pathToCheck);
				if (!string.IsNullOrEmpty(d) && d.Equals(folderPath, StringComparison.OrdinalIgnoreCase)) {
					// We have a match, remove the pathToObject and remove results
					// from the objectToPath...
					if (this.m_objectToPath.ContainsKey(this.m_pathToObject[pathToCheck])) {
						this.m_objectToPath.Remove(this.m_pathToObject[pathToCheck]);
					}
					if (this.m_pathToObject.ContainsKey(pathToCheck)) {
						this.m_pathToObject.Remove(pathToCheck);
					}
				}
			}
			// The clear can remove the root's own entry (its directory name may match); adding it
			// back keeps "DEVICE" resolvable.
			this.AddPathToDictionary(this.m_deviceName, "DEVICE");
		}

		/// <summary>
		/// Clears the when given a folderPath, all objects within that folder path.
		/// </summary>
		/// <param name="folderPath">The folder path to clear, recursively.</param>
		private void ClearPathToObjectDictionary(string folderPath) {
			if (String.IsNullOrEmpty(folderPath)) { return; }
			// Copied for the same reason: the loop removes entries from the dictionary.
			string[] paths = new string[this.m_pathToObject.Count];
			// Make an array that holds all of the current keys in the dictionary...
			this.m_pathToObject.Keys.CopyTo(paths, 0);
			foreach (string pathToCheck in paths) {
				// For each of these paths, see if the specified folderPath is the base
				// string of the path...
				if (pathToCheck.StartsWith(folderPath, StringComparison.OrdinalIgnoreCase)) {
					// We have a match, remove the pathToObject and remove results
					// from the objectToPath...
					if (this.m_objectToPath.ContainsKey(this.m_pathToObject[pathToCheck])) {
						this.m_objectToPath.Remove(this.m_pathToObject[pathToCheck]);
					}
					if (this.m_pathToObject.ContainsKey(pathToCheck)) {
						this.m_pathToObject.Remove(pathToCheck);
					}
				}
			}
			// The prefix match also removes the folder's own entry and, when the folder is the
			// root, the root entry, so the root is added back.
			this.AddPathToDictionary(this.m_deviceName, "DEVICE");
		}

		private void ClearObjectFromDictionary(string objectID) {
			if (String.IsNullOrEmpty(objectID)) { return; }
			if (this.m_objectToPath.ContainsKey(objectID)) {
				string d = this.m_objectToPath[objectID];
				this.m_objectToPath.Remove(objectID);
				this.m_pathToObject.Remove(d);
			}
			// Adds the root entry back in case the cleared object was the root.
			this.AddPathToDictionary(this.m_deviceName, "DEVICE");
		}

		/// <summary>
		/// Updates the device contents array and dictionary.
		/// </summary>
		/// <param name="objectID">The root object to start with.</param>
		/// <param name="clear">True to clear, false to populate without clearing.</param>
		public void UpdateDeviceContents(string objectID, bool clear) {
			this.UpdateDeviceContents(objectID, clear, -1);
		}

		/// <summary>
		/// Updates the device contents array and dictionary.
		/// </summary>
		/// <param name="objectID">The root object to start with.</param>
		/// <param name="clear">True to clear, false to populate without clearing.</param>
		public void UpdateDeviceContents(string objectID, bool clear, int maxDepth) {
			if (m_device == null) { return; }
			// Shares the instance lock with the event accessors and the folder-listing methods,
			// because the depth, filter and m_folderContents fields are shared state for every
			// enumeration callback.
			lock (this) {
				try {
					this.m_maxFolderDepth = maxDepth;
					// The path is read before any clear, so the enumeration can still label
					// children under the folder's old path.
					string folderPath = this.FindPathForObject(objectID);
					if (clear) {
						// Clear the currently cache device data, and get reholds...
						this.m_maxFolderDepth = -1;
						// Clearing from the root wipes both tables. The root entry has to be added
						// back at once, because later path lookups all start from the device name.
						if (objectID.Equals("DEVICE")) {
							this.m_pathToObject.Clear();
							this.m_objectToPath.Clear();
							this.AddPathToDictionary(this.m_deviceName, "DEVICE");
						} else {
							ClearPathToObjectDictionary(folderPath);
						}
						// After a clear the path may have been removed from the cache; the root
						// entry has just been re-added, so look the path up again.
						if (String.IsNullOrEmpty(folderPath)) {
							folderPath = this.FindPathForObject(objectID);
						}
					}
					PortableDevice.EnumerateContentsDelegate buildPathToObjectDictionaryDelegate =
						new PortableDevice.EnumerateContentsDelegate(this.BuildPathToObjectDictionary);
					this.EnumerateDeviceContents(objectID, folderPath, ref buildPathToObjectDictionaryDelegate);
				} catch (Exception ex) {
					if (m_log.IsWarnEnabled) {
						m_log.Warn(ex.Message, ex);
					}
				}
			}
		}

		/// <summary>
		/// Callback function to append a given file object to the folder contents list..
		/// </summary>
		/// <param name="objectID">A tag_inner_PROPVARIANT value representing the device path to query.</param>
		/// <param name="depthLevel">The recursive depth-level, in case we need to terminate at a certain depth.</param>
		/// <param name="path">The path of the file or folder enumerated.</param>
		/// <returns>True to continue enumerating, false to terminate.</returns>
		private bool AppendObjectToFolderContents(string objectID, int depthLevel, string path) {
			// Only direct children (depth 0) are collected. The first depth-1 callback returns
			// false and ends the walk, so deeper levels are never visited.
			if (depthLevel == 0) {
				// Use the first-level enumerated name as the translatable name...
				if (!this.m_folderContents.ContainsKey(path))
					this.m_folderContents.Add(path, objectID);
				this.AddPathToDictionary(path, objectID);
			} else if (depthLevel >= 1) {
				return (false);
			}
			return (true);
		}

		/// <summary>
		/// Returns the content names and objectIDs of all files and folders found as a direct child
		/// of the given objectID.
		/// </summary>
		/// <param name="objectID">The starting objectID to enumerate.</param>
		/// <returns>The guid strings of all files and folders found as a direct child to the given objectID.</returns>
		public Dictionary<string, string> GetChildrenOfObjectID(string objectID) {
			lock (this) {
				this.m_folderContents = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
				if (string.IsNullOrEmpty(objectID)) {
					return (this.m_folderContents);
				}
				string pathStr = this.FindPathForObject(objectID);
				EnumerateContentsDelegate buildFolderListDelegate =
					new EnumerateContentsDelegate(this.AppendObjectToFolderContents);
				this.EnumerateDeviceContents(objectID, pathStr, ref buildFolderListDelegate);
				return (this.m_folderContents);
			}
		}

		/// <summary>
		/// Callback function to append a given file object to the folder contents list..
		/// </summary>
		/// <param name="objectID">A tag_inner_PROPVARIANT value representing the device path to query.</param>
		/// <param name="depthLevel">The recursive depth-level, in case we need to terminate at a certain depth.</param>
		/// <param name="path">The path of the file or folder enumerated.</param>
		/// <returns>True to continue enumerating, false to terminate.</returns>
		private bool FilteredAppendToFolderContents(string objectID, int depthLevel, string path) {
			// Every visited object goes into the path cache before the filters run. Lookups by
			// path therefore work even for entries left out of the result.
			if (depthLevel == 0 || this.m_folderRecurse) {
				this.AddPathToDictionary(path, objectID);
				// Use the first-level enumerated name as the translatable name...
				string temp = Path.GetFileName(path);
				if (!string.IsNullOrEmpty(this.m_folderFilter)) {
					if (!temp.EndsWith(this.m_folderFilter, StringComparison.OrdinalIgnoreCase)) {
						return (true);
					}
				}
				if (!this.m_folderContentGuidTypeFilter.Equals(Guid.Empty)) {
					// The XOR flips the test. When m_folderContentGuidCompareEquals is true
					// (folders wanted), anything that is not a folder is skipped. When it is false
					// (files wanted), folders are skipped. Functional objects are not folders
					// here, so they appear in file listings.
					if (GetProperty(objectID,
						PortableDevicePKeys.WPD_OBJECT_CONTENT_TYPE).Guid.Equals(this.m_folderContentGuidTypeFilter)
						^ this.m_folderContentGuidCompareEquals) {
						return (true);
					}
				}
				if (!this.m_folderContents.ContainsKey(path))
					this.m_folderContents.Add(path, objectID);
			} else if (depthLevel >= 1 && !this.m_folderRecurse) {
				return (false);
			}
			return (true);
		}

		/// <summary>
		/// String version of the sub-directory names found as a child of the given path.
		/// </summary>
		/// <param name="pathStr">The path to query.</param>
		/// <param name="filterStr">The search filter.</param>
		/// <param name="recurse">Indicates if the objects are to be recursed.</param>
		/// <returns>String version of the sub-directory names found as a child of the given path.</returns>
		public string[] GetFolders(string pathStr, string filterStr, bool recurse) {
			return (this.GetFolderContents(pathStr, true, filterStr, recurse));
		}
		/// <summary>
		/// String version of the file names found as a child of the given path.
		/// </summary>
		/// <param name="pathStr">The path to query.</param>
		/// <param name="filterStr">The search filter.</param>
		/// <param name="recurse">Indicates if the objects are to be recursed.</param>
		/// <returns>String version of the file names found as a child of the given path.</returns>
		public string[] GetFiles(string pathStr, string filterStr, bool recurse) {
			return (this.GetFolderContents(pathStr, false, filterStr, recurse));
		}
		/// <summary>
		/// String version of the sub-directory names found as a child of the given path.
		/// </summary>
		/// <param name="pathStr">The path to query.</param>
		/// <param name="filterStr">The search filter.</param>
		/// <returns>String version of the sub-directory names found as a child of the given path.</returns>
		public string[] GetFolders(string pathStr, string filterStr) {
			return (this.GetFolderContents(pathStr, true, filterStr, false));
		}
		/// <summary>
		/// String version of the file names found as a child of the given path.
		/// </summary>
		/// <param name="pathStr">The path to query.</param>
		/// <param name="filterStr">The search filter.</param>
		/// <returns>String version of the file names found as a child of the given path.</returns>
		public string[] GetFiles(string pathStr, string filterStr) {
			return (this.GetFolderContents(pathStr, false, filterStr, false));
		}
		/// <summary>
		/// String version of the sub-directory names found as a child of the given path.
		/// </summary>
		/// <param name="pathStr">The path to query.</param>
		/// <returns>String version of the sub-directory names found as a child of the given path.</returns>
		public string[] GetFolders(string pathStr) {
			return (this.GetFolderContents(pathStr, true, String.Empty, false));
		}
		/// <summary>
		/// String version of the file names found as a child of the given path.
		/// </summary>
		/// <param name="pathStr">The path to query.</param>
		/// <returns>String version of the file names found as a child of the given path.</returns>
		public string[] GetFiles(string pathStr) {
			return (this.GetFolderContents(pathStr, false, String.Empty, false));
		}
		/// <summary>
		/// Internal string version of the sub-directory names and file names found as a child of the given path.
		/// </summary>
		/// <param name="pathStr">The path to query.</param>
		/// <param name="foldersOnly">If true, returns only sub-folders, if false returns only file names.</param>
		/// <param name="filterStr">The search filter.</param>
		/// <param name="recurse">Indicates if the objects are to be recursed.</param>
		/// <returns>String version of the sub-directory names and file names found as a child of the given path.</returns>
		public string[] GetFolderContents(string pathStr, bool foldersOnly, string filterStr, bool recurse) {
			string[] result = new string[0];
			lock (this) {
				// FindObjectByPath may itself enumerate the parent folder to fill the cache, so
				// this lookup can reach the device.
				string objectID = FindObjectByPath(pathStr);
				this.m_folderContents = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
				// Make sure this path is a folder...
				if (String.IsNullOrEmpty(objectID)) {
					return (result);
				}
				// Only folders and functional objects (the device root and storages) can be
				// listed; any other object returns an empty array.
				PropVariant value = this.GetProperty(objectID, PortableDevicePKeys.WPD_OBJECT_CONTENT_TYPE);
				Guid temp = value.Guid;
				if (!temp.Equals(PortableDeviceGuids.WPD_CONTENT_TYPE_FOLDER) &&
					!value.Guid.Equals(PortableDeviceGuids.WPD_CONTENT_TYPE_FUNCTIONAL_OBJECT)) {
					// Bail out...
					return (result);
				}
				// Setup the enumeration...
				this.m_folderRecurse = recurse;
				if (!String.IsNullOrEmpty(filterStr) && !filterStr.Equals("*.*")) {
					// Drops the first character of the filter so that a suffix match remains.
					// Example: "*.mp3" becomes ".mp3", and a name passes when it ends with ".mp3",
					// ignoring case. "*.*" or an empty filter means no name filtering.
					this.m_folderFilter = filterStr.Substring(1);
				} else {
					this.m_folderFilter = String.Empty;
				}
				// Passing foldersOnly here, together with the folder GUID below, makes
				// FilteredAppendToFolderContents return either folders only or non-folders only.
				this.m_folderContentGuidCompareEquals = foldersOnly;
				this.m_folderContentGuidTypeFilter = PortableDeviceGuids.WPD_CONTENT_TYPE_FOLDER;

				// Drops the cached direct children of this folder before re-enumerating, so
				// entries for removed items do not outlive this listing.
				ClearFolderPathInDictionary(pathStr);
				EnumerateContentsDelegate buildFolderListDelegate =
					new EnumerateContentsDelegate(this.FilteredAppendToFolderContents);
				this.EnumerateDeviceContents(objectID, pathStr, ref buildFolderListDelegate);

				result = new string[this.m_folderContents.Keys.Count];
				this.m_folderContents.Keys.CopyTo(result, 0);
			}
			return (result);
		}

		/// <summary>
		/// Returns the parent object ID for the given object ID.
		/// </summary>
		/// <param name="objectID">The object ID to query.</param>
		/// <returns>The parent object ID for the given object ID.</returns>
		public string GetParentObject(string objectID) {
			// An empty ID returns an empty parent. GetStringProperty logs its own errors, so a
			// failed read also leaves the parent empty.
			if (String.IsNullOrEmpty(objectID)) {
				return (String.Empty);
			}
			string parentID = String.Empty;
			try {
				this.GetStringProperty(objectID, ref PortableDevicePKeys.WPD_OBJECT_PARENT_ID, ref parentID);
			} catch (Exception ex) {
				if (m_log.IsWarnEnabled) {
					m_log.Warn(ex.Message, ex);
				}
			}
			return (parentID);
		}
		/// <summary>
		/// Returns the length in bytes of the file found at the given path.
		/// </summary>
		/// <param name="pathStr">The path to query.</param>
		/// <returns>The length in bytes of the file found at the given path.</returns>
		public long GetFileLength(string pathStr) {
			try {
				string objectID = FindObjectByPath(pathStr);
				if (String.IsNullOrEmpty(objectID)) {
					return 0;
				}
				PropVariant value = this.GetProperty(objectID, PortableDevicePKeys.WPD_OBJECT_CONTENT_TYPE);
				if (value.Guid.Equals(PortableDeviceGuids.WPD_CONTENT_TYPE_FOLDER) ||
						value.Guid.Equals(PortableDeviceGuids.WPD_CONTENT_TYPE_FUNCTIONAL_OBJECT)) {
					return (0);
				}
				value = this.GetProperty(objectID, PortableDevicePKeys.WPD_OBJECT_SIZE);
				return (value.longValue);
			} catch (Exception ex) {
				if (m_log.IsWarnEnabled) {
					m_log.Warn(ex.Message, ex);
				}
			}
			return (0);
		}
		/// <summary>
		/// Returns the given date time of the file object found at the given path.
		/// </summary>
		/// <param name="pathStr">The path to query.</param>
		/// <returns>The given date time of the file object found at the given path.</returns>
		public DateTime GetLastWriteTime(string pathStr) {
			string objectID = this.FindObjectByPath(pathStr);
			if (string.IsNullOrEmpty(objectID)) {
				return DateTime.MinValue;
			}
			DateTime dTime = DateTime.MinValue;
			try {
				IPortableDeviceValues values = this.GetAllProperties(objectID);
				PropVariant pv = new PropVariant();
				tag_inner_PROPVARIANT pVar = new tag_inner_PROPVARIANT();
				_tagpropertykey key = new _tagpropertykey();
				uint valCount = 0;
				values.GetCount(ref valCount);
				for (uint c = 0; c < valCount; c++) {
					values.GetAt(c, ref key, ref pVar);
					// Returns DateTime.MinValue when the object has no modified-date property.
					if (key.Equals(PortableDevicePKeys.WPD_OBJECT_DATE_MODIFIED)) {
						pv.InnerPropVariant = pVar;
						dTime = pv.Date;
						break;
					}
				}
			} catch (Exception ex) {
				if (m_log.IsWarnEnabled) {
					m_log.Warn(ex.Message, ex);
				}
			}
			return (dTime);
		}
		/// <summary>
		/// Sets the given date time of the file object found at the given path.
		/// </summary>
		/// <param name="pathStr">The path to use.</param>
		/// <param name="dateTime">The date time to set.</param>
		public void SetLastWriteTime(string pathStr, DateTime dateTime) {
			string objectID = FindObjectByPath(pathStr);
			try {
				PropVariant value = new PropVariant();
				value.Date = dateTime;
				this.SetProperty(objectID, ref PortableDevicePKeys.WPD_OBJECT_DATE_MODIFIED, ref value);
			} catch (Exception ex) {
				if (m_log.IsWarnEnabled) {
					m_log.Warn(ex.Message, ex);
				}
			}
		}

		/// <summary>
		/// Returns the given date time of the file object found at the given path.
		/// </summary>
		/// <param name="pathStr">The path to query.</param>
		/// <returns>The given date time of the file object found at the given path.</returns>
		public DateTime GetCreationTime(string pathStr) {
			string objectID = this.FindObjectByPath(pathStr);
			if (string.IsNullOrEmpty(objectID)) {
				return DateTime.MinValue;
			}
			DateTime dTime = DateTime.MinValue;
			try {
				IPortableDeviceValues values = this.GetAllProperties(objectID);
				PropVariant pv = new PropVariant();
				tag_inner_PROPVARIANT pVar = new tag_inner_PROPVARIANT();
				_tagpropertykey key = new _tagpropertykey();
				uint valCount = 0;
				values.GetCount(ref valCount);
				for (uint c = 0; c < valCount; c++) {
					values.GetAt(c, ref key, ref pVar);
					if (key.Equals(PortableDevicePKeys.WPD_OBJECT_DATE_CREATED)) {
						pv.InnerPropVariant = pVar;
						dTime = pv.Date;
						break;
					}
				}
			} catch (Exception ex) {
				// If the creation date cannot be read, the modified date is returned instead.
				dTime = this.GetLastWriteTime(pathStr);
				if (m_log.IsWarnEnabled) {
					m_log.Warn(ex.Message, ex);
				}
			}
			return (dTime);
		}
		/// <summary>
		/// Sets the given date time of the file object found at the given path.
		/// </summary>
		/// <param name="pathStr">The path to use.</param>
		/// <param name="dateTime">The date time to set.</param>
		public void SetCreationTime(string pathStr, DateTime dateTime) {
			string objectID = FindObjectByPath(pathStr);
			try {
				PropVariant value = new PropVariant();
				value.Date = dateTime;
				this.SetProperty(objectID, ref PortableDevicePKeys.WPD_OBJECT_DATE_CREATED, ref value);
			} catch (Exception ex) {
				if (m_log.IsWarnEnabled) {
					m_log.Warn(ex.Message, ex);
				}
			}
		}

		/// <summary>
		/// Checks if the file object at the given path exists.
		/// </summary>
		/// <param name="pathStr">The path to query.</param>
		/// <returns>True if the object exists, false if not.</returns>
		public bool DoesFileExist(string pathStr) {
			bool fileExists = false;
			string objectID = FindObjectByPath(pathStr);
			if (string.IsNullOrEmpty(objectID)) {
				return (fileExists);
			}
			try {
				PropVariant type = this.GetProperty(objectID, PortableDevicePKeys.WPD_OBJECT_CONTENT_TYPE);
				Guid test = type.Guid;
				if (test.Equals(PortableDeviceGuids.WPD_CONTENT_TYPE_FOLDER) ||
					type.Guid.Equals(PortableDeviceGuids.WPD_CONTENT_TYPE_FUNCTIONAL_OBJECT)) {
					return (false);
				}
				fileExists = true;
			} catch {
				fileExists = false;
			}
			return (fileExists);
		}
		/// <summary>
		/// Checks if the folder object at the given path exists.
		/// </summary>
		/// <param name="pathStr">The path to query.</param>
		/// <returns>True if the object exists, false if not.</returns>
		public bool DirectoryExists(string pathStr) {
			string objectID = FindObjectByPath(pathStr);
			if (string.IsNullOrEmpty(objectID)) {
				return false;
			}
			try {
				PropVariant type = this.GetProperty(objectID, PortableDevicePKeys.WPD_OBJECT_CONTENT_TYPE);
				Guid test = type.Guid;
				if (test.Equals(PortableDeviceGuids.WPD_CONTENT_TYPE_FOLDER) ||
					type.Guid.Equals(PortableDeviceGuids.WPD_CONTENT_TYPE_FUNCTIONAL_OBJECT)) {
					return (true);
				}
			} catch {
			}
			return (false);
		}

		public string CreateDirectory(string pathStr) {
			string objectID = this.FindObjectByPath(pathStr);
			// An existing folder is returned as it is, so repeated calls do not create duplicates.
			if (objectID != String.Empty) {
				return (objectID);
			}
			string parentPath = Path.GetDirectoryName(pathStr);
			string parentObject = this.FindObjectByPath(parentPath);
			// Missing ancestors are created first, recursively, so a deep path can be created in
			// one call.
			if (!this.DirectoryExists(parentPath)) {
				parentObject = this.CreateDirectory(parentPath);
			}
			return (this.CreateChildFolderAtObject(parentObject, pathStr));
		}

		public bool DeleteByPath(string pathStr) {
			return (this.DeleteObject(this.FindObjectByPath(pathStr),
				DELETE_OBJECT_OPTIONS.PORTABLE_DEVICE_DELETE_WITH_RECURSION));
		}

		public bool DeleteObject(string objectID) {
			return (this.DeleteObject(objectID,
				DELETE_OBJECT_OPTIONS.PORTABLE_DEVICE_DELETE_WITH_RECURSION));
		}

		public bool DeleteObject(string objectID, DELETE_OBJECT_OPTIONS deleteOptions) {
			bool success = false;
			if (string.IsNullOrEmpty(objectID)) {
				// An empty ID counts as already deleted, so deleting a path that is not cached
				// reports success.
				return true;
			}
			try {
				lock (this) {
					IPortableDeviceContent content;
					IPortableDevicePropVariantCollection propVarCollection;
					tag_inner_PROPVARIANT innerValue;
					IPortableDevicePropVariantCollection errorCollection;

					PropVariant value = this.GetProperty(objectID, PortableDevicePKeys.WPD_OBJECT_CONTENT_TYPE);
					// The cache is cleaned before the device delete. For folders and storages the
					// whole cached subtree is removed; for a file, only its own entry.
					if (value.Guid.Equals(PortableDeviceGuids.WPD_CONTENT_TYPE_FOLDER) ||
						value.Guid.Equals(PortableDeviceGuids.WPD_CONTENT_TYPE_FUNCTIONAL_OBJECT)) {
						this.ClearPathToObjectDictionary(this.FindPathForObject(objectID));
					} else {
						this.RemoveObjectIDFromDictionary(objectID);
					}
					this.m_device.Content(out content);
					propVarCollection = (IPortableDevicePropVariantCollection)new PortableDevicePropVariantCollectionClass();
					StringToInnerPropVariant(objectID, out innerValue);
					propVarCollection.Add(ref innerValue);
					errorCollection = null;
					content.Delete((uint)deleteOptions, propVarCollection, ref errorCollection);
				}
				// Success only means no exception was thrown; per-item errors in errorCollection
				// are not examined.
				success = true;
			} catch (Exception ex) {
				if (m_log.IsWarnEnabled) {
					m_log.Warn(ex.Message, ex);
				}
			}
			return (success);
		}

		public bool MoveObject(string srcObjectID, string dstObjectID) {
			bool success = false;
			try {
				lock (this) {
					IPortableDeviceContent content;
					IPortableDevicePropVariantCollection propVarCollection;
					tag_inner_PROPVARIANT innerValue;
					IPortableDevicePropVariantCollection errorCollection;

					PropVariant value = this.GetProperty(srcObjectID, PortableDevicePKeys.WPD_OBJECT_CONTENT_TYPE);
					if (value.Guid.Equals(PortableDeviceGuids.WPD_CONTENT_TYPE_FOLDER) ||
						value.Guid.Equals(PortableDeviceGuids.WPD_CONTENT_TYPE_FUNCTIONAL_OBJECT)) {
						// Source entries are removed before the move, because the object's path
						// changes with it.
						this.ClearPathToObjectDictionary(this.FindPathForObject(srcObjectID));
					} else {
						this.RemoveObjectIDFromDictionary(srcObjectID);
					}
					this.Device.Content(out content);
					propVarCollection = (IPortableDevicePropVariantCollection)new PortableDevicePropVariantCollectionClass();
					StringToInnerPropVariant(srcObjectID, out innerValue);
					propVarCollection.Add(ref innerValue);
					errorCollection = null;
					content.Move(propVarCollection, dstObjectID, ref errorCollection);
				}
				// At this point, the move was succesful, so update the dictionary using just
				// one level update from the target...
				this.UpdateDeviceContents(dstObjectID, false, 0);
				success = true;
			} catch (Exception ex) {
				if (m_log.IsWarnEnabled) {
					m_log.Warn(ex.Message, ex);
				}
			}
			return (success);
		}

		/// <summary>
		/// Determines if the given object has a given resource type.
		/// </summary>
		/// <param name="objectID">The device object to test.</param>
		/// <param name="resourceKey">The resource key. See WPD_RESOURCE_XXX</param>
		/// <returns>True if the resource type is found.</returns>
		public bool DoesObjectHaveResourceType(string objectID, ref _tagpropertykey resourceKey) {
			// Returns false when the resource list cannot be read, so a failed query looks the
			// same as a missing resource.
			bool gotResource = false;
			IPortableDeviceKeyCollection supportedResources = null;
			try {
				lock (this.m_device) {
					IPortableDeviceContent content;
					IPortableDeviceResources resource;
					this.Device.Content(out content);
					content.Transfer(out resource);
					resource.GetSupportedResources(objectID, out supportedResources);
					uint resCount = 0;
					supportedResources.GetCount(ref resCount);
					for (uint x = 0; x < resCount; x++) {
						_tagpropertykey keyCheck = new _tagpropertykey();
						supportedResources.GetAt(x, ref keyCheck);
						if (keyCheck.Equals(resourceKey)) {
							gotResource = true;
							break;
						}
					}
				}
			} catch (Exception ex) {
				if (m_log.IsWarnEnabled) {
					m_log.Warn(ex.Message, ex);
				}
			}
			return (gotResource);
		}

		/// <summary>
		/// Copies the given objectID's contents to a local file.
		/// </summary>
		/// <param name="objectID">The device objectID to copy from.</param>
		/// <param name="filePath">The output file path.</param>
		public bool CopyDeviceContentToFile(string objectID, string filePath) {
			return (this.CopyDeviceContentToFile(objectID, ref PortableDevicePKeys.WPD_RESOURCE_DEFAULT, filePath));
		}

		/// <summary>
		/// Copies the given objectID's contents to a local file.
		/// </summary>
		/// <param name="objectID">The device objectID to copy from.</param>
		/// <param name="resourceKey">The standard resource key (typically, use PortableDevicePKeys.WPD_RESOURCE_DEFAULT).</param>
		/// <param name="filePath">The output file path.</param>
		public bool CopyDeviceContentToFile(string objectID, ref _tagpropertykey resourceKey, string filePath) {
			bool success = false;
			try {
				lock (this.m_device) {
					IPortableDeviceContent content;
					IPortableDeviceProperties properties;
					IPortableDeviceResources resource;
					IStream wpdStream;
					uint optimalBufferSize;

					// Initial setup, so get the last resource key...
					this.Device.Content(out content);

					content.Properties(out properties);
					content.Transfer(out resource);
					optimalBufferSize = 0;
					// Access mode 0 opens the resource for reading. optimalBufferSize comes back
					// from the device and sets both buffer sizes below.
					resource.GetStream(objectID,
						ref resourceKey,
						(uint)0,
						ref optimalBufferSize,
						out wpdStream);
					using (FileStream fs = new FileStream(filePath,
						FileMode.Create,
						FileAccess.Write,
						FileShare.Read,
						(int)optimalBufferSize)) {
						byte[] objectData = new byte[optimalBufferSize];
						uint readIn = 0;
						do {
							wpdStream.RemoteRead(objectData, optimalBufferSize, out readIn);
							if (readIn > 0) {
								fs.Write(objectData, 0, (int)readIn);
							}
						} while ((readIn > 0) && (readIn == optimalBufferSize));
						fs.Flush();
						fs.Close();
						// The stream is committed only after the local file is closed.
						wpdStream.Commit(0);
						wpdStream = null;
						success = true;
					}
				}
			} catch (Exception ex) {
				if (m_log.IsWarnEnabled) {
					m_log.Warn(ex.Message, ex);
				}
			}
			return (success);
		}

		/// <summary>
		/// Opens a read-only device content stream for the given object.
		/// </summary>
		/// <param name="objectID">The device object to open as a stream.</param>
		/// <param name="wpdStream">The returned stream.</param>
		/// <param name="optimalTransferBufferSize">The optimal transfer buffer size.</param>
		/// <returns>True on success, false on error.</returns>
		public bool OpenDeviceContentStream(string objectID, out IStream wpdStream, out uint optimalTransferBufferSize) {
			optimalTransferBufferSize = 0;
			wpdStream = null;
			// optimalTransferBufferSize and wpdStream are reset here only because out parameters
			// must be assigned before the call.
			return (this.OpenDeviceContentStream(
				objectID, ref PortableDevicePKeys.WPD_RESOURCE_DEFAULT, out wpdStream, out optimalTransferBufferSize));
		}

		/// <summary>
		/// Opens a read-only device content stream for the given object.
		/// </summary>
		/// <param name="objectID">The device object to open as a stream.</param>
		/// <param name="resourceKey">The standard resource key (typically, use PortableDevicePKeys.WPD_RESOURCE_DEFAULT).</param>
		/// <param name="wpdStream">The returned stream.</param>
		/// <param name="optimalTransferBufferSize">The optimal transfer buffer size.</param>
		/// <returns>True on success, false on error.</returns>
		public bool OpenDeviceContentStream(string objectID, ref _tagpropertykey resourceKey, out IStream wpdStream, out uint optimalTransferBufferSize) {
			bool success = false;
			optimalTransferBufferSize = 0;
			wpdStream = null;
			try {
				lock (this.m_device) {
					IPortableDeviceContent content;
					IPortableDeviceProperties properties;
					IPortableDeviceResources resource;

					// Initial setup, so get the last resource key...
					this.m_device.Content(out content);

					content.Properties(out properties);
					content.Transfer(out resource);
					resource.GetStream(objectID,
						ref resourceKey,
						(uint)0,
						ref optimalTransferBufferSize,
						out wpdStream);
					success = true;
				}
			} catch (Exception ex) {
				if (m_log.IsWarnEnabled) {
					m_log.Warn(ex.Message, ex);
				}
			}
			return (success);
		}

		/// <summary>
		/// Commits and closes the given IStream.
		/// </summary>
		/// <param name="wpdStream">The stream to close.</param>
		/// <returns>The zero-based object ID, or String.Empty on failure.</returns>
		public string CloseDeviceContentStream(ref IStream wpdStream) {
			string objectID = String.Empty;
			if (wpdStream != null) {
				wpdStream.Commit((uint)0);
				// The new object's ID is known only after commit; it is read back from the
				// committed stream through the data-stream helper.
				objectID = m_portableDeviceDataStreamHelper.GetObjectID(wpdStream);
				wpdStream = null;
			}
			return (objectID);
		}

		/// <summary>
		/// Closes the given IStream withouth saving changes.
		/// </summary>
		/// <param name="wpdStream">The stream to close.</param>
		/// <returns>True on success, false on error.</returns>
		public bool RevertDeviceContentStream(ref IStream wpdStream) {
			if (wpdStream != null) {
				// Revert drops any data written to the stream and does not create the object.
				wpdStream.Revert();
				wpdStream = null;
				return (true);
			}
			return (false);
		}

		private bool InitPropertiesForAllContentTypes(ref IPortableDeviceValues objectProperties, string parentObjectID, string filePath) {
			bool success = false;
			try {
				if (objectProperties == null) {
					return (false);
				}
				objectProperties.SetStringValue(ref PortableDevicePKeys.WPD_OBJECT_PARENT_ID, parentObjectID);
				// For a local file, the real size, name and last write time are sent. For a path
				// with no file (such as a folder), the size is 0 and the modified time is now.
				if (File.Exists(filePath)) {
					FileInfo fileInfo = new FileInfo(filePath);
					// Content type and format start as unspecified; the type-specific init methods
					// and callers overwrite them.
					objectProperties.SetGuidValue(ref PortableDevicePKeys.WPD_OBJECT_CONTENT_TYPE,
						ref PortableDeviceGuids.WPD_CONTENT_TYPE_UNSPECIFIED);
					objectProperties.SetGuidValue(ref PortableDevicePKeys.WPD_OBJECT_FORMAT,
						ref PortableDeviceGuids.WPD_OBJECT_FORMAT_UNSPECIFIED);
					objectProperties.SetStringValue(ref PortableDevicePKeys.WPD_OBJECT_PARENT_ID,
						parentObjectID);
					objectProperties.SetUnsignedLargeIntegerValue(ref PortableDevicePKeys.WPD_OBJECT_SIZE,
						(ulong)fileInfo.Length);
					objectProperties.SetStringValue(ref PortableDevicePKeys.WPD_OBJECT_ORIGINAL_FILE_NAME,
						Path.GetFileName(filePath));
					objectProperties.SetStringValue(ref PortableDevicePKeys.WPD_OBJECT_NAME,
						Path.GetFileNameWithoutExtension(filePath));
					PropVariant value = new PropVariant();
					value.Date = fileInfo.LastWriteTime;
					tag_inner_PROPVARIANT innerValue = value.InnerPropVariant;
					objectProperties.SetValue(ref PortableDevicePKeys.WPD_OBJECT_DATE_MODIFIED, ref innerValue);
				} else {
					objectProperties.SetUnsignedLargeIntegerValue(ref PortableDevicePKeys.WPD_OBJECT_SIZE, (ulong)0);
					objectProperties.SetStringValue(ref PortableDevicePKeys.WPD_OBJECT_ORIGINAL_FILE_NAME,
						Path.GetFileName(filePath));
					objectProperties.SetStringValue(ref PortableDevicePKeys.WPD_OBJECT_NAME,
						Path.GetFileNameWithoutExtension(filePath));
					// Added this for Samsung S80
					PropVariant value = new PropVariant();
					value.Date = DateTime.Now;
					tag_inner_PROPVARIANT innerValue = value.InnerPropVariant;
					objectProperties.SetValue(ref PortableDevicePKeys.WPD_OBJECT_DATE_MODIFIED, ref innerValue);
				}
				success = true;
			} catch (Exception ex) {
				if (m_log.IsWarnEnabled) {
					m_log.Warn(ex.Message, ex);
				}
			}
			return (success);
		}
		private bool InitPropertiesForImageContentTypes(ref IPortableDeviceValues objectProperties, string filePath) {
			bool success = false;
			try {
				if (objectProperties == null) {
					return (false);
				}
				objectProperties.SetGuidValue(ref PortableDevicePKeys.WPD_OBJECT_CONTENT_TYPE,
					ref PortableDeviceGuids.WPD_CONTENT_TYPE_IMAGE);
				// Extensions are lowercased, so ".MP3" and ".mp3" both match.
				string extension = Path.GetExtension(filePath).ToLowerInvariant();
				if (extension.Equals(".jpg") || extension.Equals(".jpeg")) {
					objectProperties.SetGuidValue(ref PortableDevicePKeys.WPD_OBJECT_FORMAT,
						ref PortableDeviceGuids.WPD_OBJECT_FORMAT_EXIF);
				} else if (extension.Equals(".jfif")) {
					objectProperties.SetGuidValue(ref PortableDevicePKeys.WPD_OBJECT_FORMAT,
						ref PortableDeviceGuids.WPD_OBJECT_FORMAT_JFIF);
				} else if (extension.Equals(".bmp")) {
					objectProperties.SetGuidValue(ref PortableDevicePKeys.WPD_OBJECT_FORMAT,
						ref PortableDeviceGuids.WPD_OBJECT_FORMAT_BMP);
				} else if (extension.Equals(".gif")) {
					objectProperties.SetGuidValue(ref PortableDevicePKeys.WPD_OBJECT_FORMAT,
						ref PortableDeviceGuids.WPD_OBJECT_FORMAT_GIF);
				} else if (extension.Equals(".png")) {
					objectProperties.SetGuidValue(ref PortableDevicePKeys.WPD_OBJECT_FORMAT,
						ref PortableDeviceGuids.WPD_OBJECT_FORMAT_PNG);
				} else if (extension.Equals(".tif")) {
					objectProperties.SetGuidValue(ref PortableDevicePKeys.WPD_OBJECT_FORMAT,
						ref PortableDeviceGuids.WPD_OBJECT_FORMAT_TIFF);
				} else {
					return (false);
				}
				success = true;
			} catch (Exception ex) {
				if (m_log.IsWarnEnabled) {
					m_log.Warn(ex.Message, ex);
				}
			}
			return (success);
		}
		private bool InitPropertiesForMusicContentTypes(ref IPortableDeviceValues objectProperties, string filePath) {
			bool success = false;
			try {
				if (objectProperties == null) {
					return (false);
				}
				objectProperties.SetGuidValue(ref PortableDevicePKeys.WPD_OBJECT_CONTENT_TYPE,
					ref PortableDeviceGuids.WPD_CONTENT_TYPE_AUDIO);
				string extension = Path.GetExtension(filePath).ToLowerInvariant();
				if (extension.Equals(".wma")) {
					objectProperties.SetGuidValue(ref PortableDevicePKeys.WPD_OBJECT_FORMAT,
						ref PortableDeviceGuids.WPD_OBJECT_FORMAT_WMA);
				} else if (extension.Equals(".mp3")) {
					objectProperties.SetGuidValue(ref PortableDevicePKeys.WPD_OBJECT_FORMAT,
						ref PortableDeviceGuids.WPD_OBJECT_FORMAT_MP3);
				} else if (extension.Equals(".m4a") || extension.Equals(".mp4")
						|| extension.Equals(".m4b") || extension.Equals(".aac")) {
					objectProperties.SetGuidValue(ref PortableDevicePKeys.WPD_OBJECT_FORMAT,
						ref PortableDeviceGuids.WPD_OBJECT_FORMAT_MP4);
				} else if (extension.Equals(".flac")) {
					objectProperties.SetGuidValue(ref PortableDevicePKeys.WPD_OBJECT_FORMAT,
						ref PortableDeviceGuids.WPD_OBJECT_FORMAT_FLAC);
				} else if (extension.Equals(".ogg")) {
					objectProperties.SetGuidValue(ref PortableDevicePKeys.WPD_OBJECT_FORMAT,
						ref PortableDeviceGuids.WPD_OBJECT_FORMAT_OGG);
				} else if (extension.Equals(".3gp")) {
					objectProperties.SetGuidValue(ref PortableDevicePKeys.WPD_OBJECT_FORMAT,
						ref PortableDeviceGuids.WPD_OBJECT_FORMAT_3GP);
				} else {
					return (false);
				}
				success = true;
			} catch (Exception ex) {
				if (m_log.IsWarnEnabled) {
					m_log.Warn(ex.Message, ex);
				}
			}
			return (success);
		}
		private bool InitPropertiesForVideoContentTypes(ref IPortableDeviceValues objectProperties, string filePath) {
			bool success = false;
			try {
				if (objectProperties == null) {
					return (false);
				}
				objectProperties.SetGuidValue(ref PortableDevicePKeys.WPD_OBJECT_CONTENT_TYPE,
					ref PortableDeviceGuids.WPD_CONTENT_TYPE_VIDEO);
				string extension = Path.GetExtension(filePath).ToLowerInvariant();
				if (extension.Equals(".wmv")) {
					objectProperties.SetGuidValue(ref PortableDevicePKeys.WPD_OBJECT_FORMAT,
						ref PortableDeviceGuids.WPD_OBJECT_FORMAT_WMV);
				} else if (extension.Equals(".avi")) {
					objectProperties.SetGuidValue(ref PortableDevicePKeys.WPD_OBJECT_FORMAT,
						ref PortableDeviceGuids.WPD_OBJECT_FORMAT_AVI);
				} else if (extension.Equals(".asf")) {
					objectProperties.SetGuidValue(ref PortableDevicePKeys.WPD_OBJECT_FORMAT,
						ref PortableDeviceGuids.WPD_OBJECT_FORMAT_ASF);
				} else if (extension.Equals(".mpg")) {
					objectProperties.SetGuidValue(ref PortableDevicePKeys.WPD_OBJECT_FORMAT,
						ref PortableDeviceGuids.WPD_OBJECT_FORMAT_MPEG);
				} else if (extension.Equals(".m4v") || extension.Equals(".mp4")) {
					objectProperties.SetGuidValue(ref PortableDevicePKeys.WPD_OBJECT_FORMAT,
						ref PortableDeviceGuids.WPD_OBJECT_FORMAT_MP4);
				} else if (extension.Equals(".3gp")) {
					objectProperties.SetGuidValue(ref PortableDevicePKeys.WPD_OBJECT_FORMAT,
						ref PortableDeviceGuids.WPD_OBJECT_FORMAT_3GP);
				} else {
					return (false);
				}
				success = true;
			} catch (Exception ex) {
				if (m_log.IsWarnEnabled) {
					m_log.Warn(ex.Message, ex);
				}
			}
			return (success);
		}
		private bool InitPropertiesForPlaylistContentTypes(ref IPortableDeviceValues objectProperties, string filePath) {
			bool success = false;
			try {
				if (objectProperties == null) {
					return (false);
				}
				objectProperties.SetGuidValue(ref PortableDevicePKeys.WPD_OBJECT_CONTENT_TYPE,
					ref PortableDeviceGuids.WPD_CONTENT_TYPE_PLAYLIST);
				string extension = Path.GetExtension(filePath).ToLowerInvariant();
				if (extension.Equals(".m3u")) {
					objectProperties.SetGuidValue(ref PortableDevicePKeys.WPD_OBJECT_FORMAT,
						ref PortableDeviceGuids.WPD_OBJECT_FORMAT_M3UPLAYLIST);
				} else if (extension.Equals(".pls")) {
					objectProperties.SetGuidValue(ref PortableDevicePKeys.WPD_OBJECT_FORMAT,
						ref PortableDeviceGuids.WPD_OBJECT_FORMAT_PLSPLAYLIST);
				} else if (extension.Equals(".wpl")) {
					objectProperties.SetGuidValue(ref PortableDevicePKeys.WPD_OBJECT_FORMAT,
						ref PortableDeviceGuids.WPD_OBJECT_FORMAT_WPLPLAYLIST);
				} else if (extension.Equals(".asx")) {
					objectProperties.SetGuidValue(ref PortableDevicePKeys.WPD_OBJECT_FORMAT,
						ref PortableDeviceGuids.WPD_OBJECT_FORMAT_ASXPLAYLIST);
				} else if (extension.Equals(".mpl")) {
					objectProperties.SetGuidValue(ref PortableDevicePKeys.WPD_OBJECT_FORMAT,
						ref PortableDeviceGuids.WPD_OBJECT_FORMAT_MPLPLAYLIST);
				} else {
					return (false);
				}
				success = true;
			} catch (Exception ex) {
				if (m_log.IsWarnEnabled) {
					m_log.Warn(ex.Message, ex);
				}
			}
			return (success);
		}
		private bool InitPropertiesForAudioAlbumContentTypes(ref IPortableDeviceValues objectProperties, string filePath) {
			bool success = false;
			try {
				if (objectProperties == null) {
					return (false);
				}
				objectProperties.SetGuidValue(ref PortableDevicePKeys.WPD_OBJECT_CONTENT_TYPE,
					ref PortableDeviceGuids.WPD_CONTENT_TYPE_AUDIO_ALBUM);
				objectProperties.SetGuidValue(ref PortableDevicePKeys.WPD_OBJECT_FORMAT,
					ref PortableDeviceGuids.WPD_OBJECT_FORMAT_AUDIO_ALBUM);
				success = true;
			} catch (Exception ex) {
				if (m_log.IsWarnEnabled) {
					m_log.Warn(ex.Message, ex);
				}
			}
			return (success);
		}

		private bool GetRequiredPropertiesForContentType(Guid contentTypeGuid, string parentObjectID, string filePath, ref IPortableDeviceValues objectProperties) {
			bool success = false;
			if (objectProperties == null) {
				objectProperties = (IPortableDeviceValues)new PortableDeviceValuesClass();
			}
			try {
				// Both a local path and a parent are required; objectProperties is still created
				// before this check, so the caller gets a non-null bag either way.
				if (string.IsNullOrEmpty(filePath) || string.IsNullOrEmpty(parentObjectID)) {
					return (false);
				}
				// Init the object properties based on the content type
				success = this.InitPropertiesForAllContentTypes(ref objectProperties, parentObjectID, filePath);
				if (success) {
					if (contentTypeGuid.Equals(PortableDeviceGuids.WPD_CONTENT_TYPE_IMAGE)) {
						success = this.InitPropertiesForImageContentTypes(ref objectProperties, filePath);
					} else if (contentTypeGuid.Equals(PortableDeviceGuids.WPD_CONTENT_TYPE_AUDIO)) {
						success = this.InitPropertiesForMusicContentTypes(ref objectProperties, filePath);
					} else if (contentTypeGuid.Equals(PortableDeviceGuids.WPD_CONTENT_TYPE_VIDEO)) {
						success = this.InitPropertiesForVideoContentTypes(ref objectProperties, filePath);
					} else if (contentTypeGuid.Equals(PortableDeviceGuids.WPD_CONTENT_TYPE_PLAYLIST)) {
						success = this.InitPropertiesForPlaylistContentTypes(ref objectProperties, filePath);
					} else if (contentTypeGuid.Equals(PortableDeviceGuids.WPD_CONTENT_TYPE_AUDIO_ALBUM)) {
						success = this.InitPropertiesForAudioAlbumContentTypes(ref objectProperties, filePath);
					} else {
						// Unknown type, try anything...
						success = this.InitPropertiesForImageContentTypes(ref objectProperties, filePath);
						if (!success) {
							success = this.InitPropertiesForMusicContentTypes(ref objectProperties, filePath);
						}
						if (!success) {
							success = this.InitPropertiesForVideoContentTypes(ref objectProperties, filePath);
						}
						if (!success) {
							success = this.InitPropertiesForPlaylistContentTypes(ref objectProperties, filePath);
						}
						if (!success) {
							success = this.InitPropertiesForAudioAlbumContentTypes(ref objectProperties, filePath);
						}
					}
				}
			} catch (Exception ex) {
				if (m_log.IsWarnEnabled) {
					m_log.Warn(ex.Message, ex);
				}
			}
			return (success);
		}
		/// <summary>
		/// Creates an object on the device, in the specified parentObjectID, with the given file path and content type.
		/// </summary>
		/// <param name="parentObjectID">The device parent object ID (typically "DEVICE" or another objectID if sub-folders are present).</param>
		/// <param name="contentTypeGuid">The content type of the object to create (e.g. WPD_CONTENT_TYPE_FUNCTIONAL_OBJECT, WPD_CONTENT_TYPE_AUDIO, WPD_CONTENT_TYPE_PLAYLIST, etc.)</param>
		/// <param name="filePath">The file path of the content to copy and add to the device.</param>
		/// <param name="objectProperties">The property collection of the devices valid supported properties.</param>
		/// <param name="optimalTransferBufferSize">The internal-defined buffer size the PMMK driver thinks is best for optimal performance.</param>
		/// <param name="wpdStream">The data stream the caller may use to transfer data to the device.</param>
		/// <returns>True if the object was created on the device and a stream is returned, false if not successful.  If True is returned, you must call CloseDeviceContentStream when the required data is transferred to the device.</returns>
		public bool CreateContentOnDevice(string parentObjectID, ref Guid contentTypeGuid, string filePath, ref IPortableDeviceValues objectProperties, out IStream wpdStream, out uint optimalTransferBufferSize) {
			bool success = false;
			optimalTransferBufferSize = 0;
			wpdStream = null;
			try {
				lock (this.m_device) {
					IPortableDeviceContent content;
					this.Device.Content(out content);
					// Init the device dictionary object properties based on the content type
					if (this.GetRequiredPropertiesForContentType(contentTypeGuid, parentObjectID,
						filePath, ref objectProperties)) {
						string newObjectID = String.Empty;
						// The returned stream is still open; the caller must write the data and
						// call CloseDeviceContentStream.
						content.CreateObjectWithPropertiesAndData(objectProperties,
							out wpdStream, ref optimalTransferBufferSize, ref newObjectID);
						success = true;
					}
				}
			} catch (Exception ex) {
				if (m_log.IsWarnEnabled) {
					m_log.Warn(ex.Message, ex);
				}
			}
			return (success);
		}

		public string CreatePropertyOnlyObject(string parentObjectID, ref Guid contentTypeGuid, ref Guid formatTypeGuid, string path) {
			string newObjectID = String.Empty;
			try {
				lock (this.m_device) {
					IPortableDeviceContent content;
					IPortableDeviceValues objectProperties;
					this.Device.Content(out content);
					objectProperties = (IPortableDeviceValues)new PortableDeviceValuesClass();
					// The path only supplies the name and date properties; the content type and
					// format are then replaced with the caller's values.
					if (this.InitPropertiesForAllContentTypes(ref objectProperties, parentObjectID, path)) {
						objectProperties.SetGuidValue(ref PortableDevicePKeys.WPD_OBJECT_CONTENT_TYPE, ref contentTypeGuid);
						objectProperties.SetGuidValue(ref PortableDevicePKeys.WPD_OBJECT_FORMAT, ref formatTypeGuid);
						content.CreateObjectWithPropertiesOnly(objectProperties, ref newObjectID);
					}
				}
			} catch (Exception ex) {
				if (m_log.IsWarnEnabled) {
					m_log.Warn(ex.Message, ex);
				}
			}
			return (newObjectID);
		}
		public string CreateChildFolderAtObject(string parentObjectID, string folderPath) {
			string newObjectID = String.Empty;
			try {
				lock (this.m_device) {
					IPortableDeviceContent content;
					IPortableDeviceValues objectProperties;
					this.Device.Content(out content);
					objectProperties = (IPortableDeviceValues)new PortableDeviceValuesClass();
					// No local file exists for a folder path, so the size is 0, the name comes
					// from the last path segment, and the date is now.
					if (this.InitPropertiesForAllContentTypes(ref objectProperties, parentObjectID, folderPath)) {
						objectProperties.SetGuidValue(ref PortableDevicePKeys.WPD_OBJECT_CONTENT_TYPE,
							ref PortableDeviceGuids.WPD_CONTENT_TYPE_FOLDER);
						content.CreateObjectWithPropertiesOnly(objectProperties, ref newObjectID);
					}
				}
			} catch (Exception ex) {
				if (m_log.IsWarnEnabled) {
					m_log.Warn(ex.Message, ex);
				}
			}
			// Free space is marked stale even when creation failed.
			this.StorageFreeSpaceNeedsUpdate();
			return (newObjectID);
		}


		/// <summary>
		/// Uses the functions above to copy the given content file to the device.
		/// </summary>
		/// <param name="parentObjectID">The device parent object ID (typically "DEVICE" or another objectID if sub-folders are present).</param>
		/// <param name="contentTypeGuid">The content type of the object to create (e.g. WPD_CONTENT_TYPE_FUNCTIONAL_OBJECT, WPD_CONTENT_TYPE_AUDIO, WPD_CONTENT_TYPE_PLAYLIST, etc.)</param>
		/// <param name="filePath">The file path of the content to copy and add to the device.</param>
		public bool CopyContentFileToDevice(string parentObjectID, Guid contentTypeGuid, string filePath) {
			bool success = false;
			try {
				IPortableDeviceValues objectProperties = null;
				if (this.GetRequiredPropertiesForContentType(contentTypeGuid, parentObjectID,
					filePath, ref objectProperties)) {
					lock (this.m_device) {
						IPortableDeviceContent content;
						this.Device.Content(out content);
						IStream wpdStream;
						uint optimalBufferSize = 0;
						string temp = String.Empty;
						content.CreateObjectWithPropertiesAndData(objectProperties, out wpdStream,
							ref optimalBufferSize, ref temp);
						using (FileStream fs = new FileStream(filePath,
							FileMode.Open,
							FileAccess.Read,
							FileShare.Read,
							(int)optimalBufferSize)) {
							byte[] objectData = new byte[optimalBufferSize];
							uint writeIn = 0, totalWritten = 0;
							do {
								// Reads the local file in chunks of the device's buffer size; a
								// short read is the last chunk.
								writeIn = (uint)fs.Read(objectData, 0, (int)optimalBufferSize);
								if (writeIn > 0) {
									wpdStream.RemoteWrite(objectData, writeIn, ref totalWritten);
								}
							} while ((writeIn > 0) && (writeIn == optimalBufferSize));
							fs.Close();
							// Committing creates the object and yields its ID, which is then
							// cached under the parent's path.
							string newObjectID = this.CloseDeviceContentStream(ref wpdStream);
							string pathToParent = FindPathForObject(parentObjectID);
							// The new path is cached only if the parent's path is already known;
							// otherwise a later FindObjectByPath enumerates it instead.
							if (!String.IsNullOrEmpty(newObjectID) && !String.IsNullOrEmpty(pathToParent)) {
								this.AddPathToDictionary(Path.Combine(pathToParent, Path.GetFileName(filePath)), newObjectID);
							}
						}
					}
					success = true;
				}
			} catch (Exception ex) {
				if (m_log.IsWarnEnabled) {
					m_log.Warn(ex.Message, ex);
				}
			}
			// Runs whether or not the copy succeeded, so the next free-space read goes back to the
			// device.
			this.StorageFreeSpaceNeedsUpdate();
			return (success);
		}




		/// <summary>
		/// Uses the functions above to copy the given resource file to the device.
		/// </summary>
		/// <param name="objectID">The device object ID of the content this resource will be associated with.</param>
		/// <param name="resourceKey">The resource key. See WPD_RESOURCE_XXX</param>
		/// <param name="filePath">The file path of the resource, typically this must be a PNG (jpg works on some devices) no larger than 100x100 pixels.</param>
		public bool CopyResourceFileToDevice(string objectID, ref _tagpropertykey resourceKey, string filePath) {
			bool success = false;
			// A missing local file or an empty object ID returns false before the device is
			// touched.
			if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath) || string.IsNullOrEmpty(objectID)) {
				return (success);
			}
			try {
				string extension = Path.GetExtension(filePath);
				lock (this.m_device) {
					IPortableDeviceContent content;
					IPortableDeviceResources transfer;
					IPortableDeviceProperties properties;
					// Initial setup, so get the last resource key...
					this.Device.Content(out content);
					content.Transfer(out transfer);
					content.Properties(out properties);
					IPortableDeviceValues resProperties = (IPortableDeviceValues)new PortableDeviceValuesClass();
					IPortableDeviceValues resAttributes = (IPortableDeviceValues)new PortableDeviceValuesClass();
					resAttributes.SetStringValue(ref PortableDevicePKeys.WPD_OBJECT_ID, objectID);
					// Only the fmtid part of resourceKey is sent as the resource key attribute.
					resAttributes.SetGuidValue(ref PortableDevicePKeys.WPD_RESOURCE_ATTRIBUTE_RESOURCE_KEY, ref resourceKey.fmtid);
					FileInfo fileInfo = new FileInfo(filePath);
					resAttributes.SetUnsignedLargeIntegerValue(ref PortableDevicePKeys.WPD_RESOURCE_ATTRIBUTE_TOTAL_SIZE, (ulong)fileInfo.Length);
					// This comparison is case-sensitive, unlike the content-type methods, so
					// ".JPG" is rejected.
					if (extension.Equals(".jpg") || extension.Equals(".jpeg")) {
						resAttributes.SetGuidValue(ref PortableDevicePKeys.WPD_RESOURCE_ATTRIBUTE_FORMAT, ref PortableDeviceGuids.WPD_OBJECT_FORMAT_EXIF);
						resProperties.SetGuidValue(ref PortableDevicePKeys.WPD_RESOURCE_ATTRIBUTE_FORMAT, ref PortableDeviceGuids.WPD_OBJECT_FORMAT_EXIF);
					} else if (extension.Equals(".png")) {
						resAttributes.SetGuidValue(ref PortableDevicePKeys.WPD_RESOURCE_ATTRIBUTE_FORMAT, ref PortableDeviceGuids.WPD_OBJECT_FORMAT_PNG);
						resProperties.SetGuidValue(ref PortableDevicePKeys.WPD_RESOURCE_ATTRIBUTE_FORMAT, ref PortableDeviceGuids.WPD_OBJECT_FORMAT_PNG);
					} else {
						m_log.Warn("Cannot handle this resource file type " + filePath);
						return (false);
					}
					uint optimalBufferSize = 0;
					IPortableDeviceValues resResults;
					string resourceUri = String.Empty;
					IStream stream;

					try {
						transfer.CreateResource(resAttributes, out stream,
							ref optimalBufferSize, ref resourceUri);
					} catch {
						// This device might not support CreateResources, so try SetValues and GetStream...
						properties.SetValues(objectID, resProperties, out resResults);
						// Fallback: set the resource format as a property, then open the resource
						// with access mode 1 for writing instead of creating it.
						transfer.GetStream(objectID, ref resourceKey, (uint)1, ref optimalBufferSize, out stream);
					}

					using (FileStream fs = new FileStream(filePath,
						FileMode.Open,
						FileAccess.Read,
						FileShare.Read,
						(int)optimalBufferSize)) {
						byte[] objectData = new byte[optimalBufferSize];
						uint writeIn = 0, totalWritten = 0;
						do {
							writeIn = (uint)fs.Read(objectData, 0, (int)optimalBufferSize);
							if (writeIn > 0) {
								stream.RemoteWrite(objectData, writeIn, ref totalWritten);
							}
						} while ((writeIn > 0) && (writeIn == optimalBufferSize));
						// The stream is committed before the local file is closed.
						stream.Commit(0);
						fs.Close();
						success = true;
					}
				}
			} catch (Exception ex) {
				if (m_log.IsWarnEnabled) {
					m_log.Warn(ex.Message, ex);
				}
			}
			return (success);
		}
	}
}
