using System;
using System.Collections;

namespace RSS
{
	/// <summary>
	/// Summary description for RssChannelCollection.
	/// </summary>
	[Serializable]
	public class RssChannelCollection : CollectionBase
	{
		/// <summary>
		/// Adds the specified value to the Collection
		/// </summary>
		/// <param name="value">The value to add.</param>
		public int Add(RssChannel value)
		{
			// Returns the index at which the channel was placed.
			return (List.Add(value));
		}

		/// <summary>
		/// Removes the specified value from the Collection
		/// </summary>
		/// <param name="value">The value to remove.</param>
		public void Remove(RssChannel value)
		{
			// Removes only the first matching entry; CollectionBase throws if the value is not
			// present.
			List.Remove(value);
		}

		/// <summary>
		/// Inserts the specified value into the Collection at the specified index.
		/// </summary>
		/// <param name="index">The index of the object in the Collection.</param>
		/// <param name="value">The value to insert.</param>
		public void Insert(int index, RssChannel value)
		{
			List.Insert(index, value);
		}

		/// <summary>
		/// Returns whether a specified value is in the Collection
		/// </summary>
		/// <param name="value">The value to check.</param>
		public bool Contains(RssChannel value)
		{
			return(List.Contains(value));
		}

		/// <summary>
		/// Lets you access the value at the specified index.
		/// </summary>
		public RssChannel this[int index]
		{
			// The "as" cast yields null rather than throwing if a non-channel item is stored
			// through the untyped list.
			get { return (List[index] as RssChannel); }
		}
	}
}
