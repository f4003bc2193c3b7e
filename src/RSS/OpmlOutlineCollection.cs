/*
 * A typed list of OPML outlines that belongs either to a body or to a parent outline. Adding or
 * inserting an item sets its parent and document and subscribes the owner's change handler to it.
 * Removing an item unsubscribes that handler and clears the item's parent and document. Each add,
 * insert or remove also raises an "Items" change on the owner.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace RSS
{
	[Serializable]
	public class OpmlOutlineCollection : ArrayList
	{

		/// <summary>
		/// Document for items attached under a body; SetDocument also passes it to every item
		/// already held.
		/// </summary>
		private OpmlDocument m_document;
		private OpmlBody m_body;
		private OpmlOutline m_outline;

		public OpmlOutlineCollection()
		{
		}

		public OpmlOutlineCollection(OpmlBody body)
		{
			m_body = body;
		}

		public OpmlOutlineCollection(OpmlOutline outline)
		{
			m_outline = outline;
		}

		internal void SetDocument(OpmlDocument document)
		{
			m_document = document;
			foreach (OpmlOutline outline in this)
				outline.SetDocument(document);
		}

		public int Add(OpmlOutline value)
		{
			int ret = -1;
			lock (SyncRoot)
			{
				// The owner's "Items" event fires here, before the item is stored in the list.
				AttachItem(value);
				ret = base.Add((object)value);
			}
			return ret;
		}

		public void Remove(OpmlOutline value)
		{
			lock (SyncRoot)
			{
				DetachItem(value);
				base.Remove((object)value);
			}
		}

		public void Insert(int index, OpmlOutline value)
		{
			lock (SyncRoot)
			{
				AttachItem(value);
				base.Insert(index, (object)value);
			}
		}

		public bool Contains(OpmlOutline value)
		{
			return base.Contains((object)value);
		}

		public OpmlOutline this[int index]
		{
			// Returns null instead of throwing when the stored element is not an OpmlOutline.
			get { return base[index] as OpmlOutline; }
		}

		private void FireChangedEvents()
		{
			if (m_body != null)
				m_body.OnSubItemPropertyChanged(this, new PropertyChangedEventArgs("Items"));
			else if (m_outline != null)
				m_outline.OnSubItemPropertyChanged(this, new PropertyChangedEventArgs("Items"));

		}

		
		private void AttachItem(OpmlOutline item)
		{
			if (m_body != null)
			{
				item.SetDocument(m_document);
				item.SetParent(null);
				item.PropertyChanged+= new PropertyChangedEventHandler(m_body.OnSubItemPropertyChanged);
			}
			else
			{
				item.SetParent(m_outline);
				item.SetDocument(m_outline.Document);
				item.PropertyChanged += new PropertyChangedEventHandler(m_outline.OnSubItemPropertyChanged);
			}

			FireChangedEvents();
		}

		private void DetachItem(OpmlOutline item)
		{
			if (m_body != null)
			{
				// Removing a fresh delegate works because delegates with the same target and
				// method compare equal.
				item.PropertyChanged -= new PropertyChangedEventHandler(m_body.OnSubItemPropertyChanged);
			}
			else
			{
				item.PropertyChanged -= new PropertyChangedEventHandler(m_outline.OnSubItemPropertyChanged);
			}
			item.SetDocument(null);
			item.SetParent(null);
			FireChangedEvents();		}


	}
}
