/*
 * Carries event data for a change to one portable-device object: added, removed and changed flags,
 * the object ID and a path, all settable after construction.
 */
using System;
using System.Runtime.InteropServices;

namespace MediaManager.WpdApi
{
	[
		Serializable(),
		ComVisible(true),
	]
	public class PortableDeviceEventArgs : EventArgs
	{
		private string m_path = String.Empty;
		private bool m_objectRemoved;
		private bool m_objectAdded;
		private bool m_objectChanged;
		private string m_objectID = String.Empty;

		public bool ObjectRemoved{get{return m_objectRemoved;} set{m_objectRemoved=value;}}
		public bool ObjectAdded{get{return m_objectAdded;} set{m_objectAdded=value;}}
		public bool ObjectChanged{get{return m_objectChanged;} set{m_objectChanged=value;}}
		public string ObjectID{get{return m_objectID;} set{m_objectID=value;}}
		public string Path{get{return m_path;} set{m_path=value;}}

		/// <summary>
		/// Sets only the object ID; the flags start false and the path empty.
		/// </summary>
		public PortableDeviceEventArgs(string objID)
		{
			m_objectID = objID;
		}
	}
	

}
