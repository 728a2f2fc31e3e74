/*
 * Keeps the tabs of a TabStripControl in a growable array whose first count slots are in use,
 * starting with room for ten and doubling when full. Each add or insert hooks the item's
 * TextChanged event so a renamed tab repaints the control, and each removal or clear unhooks it.
 * Changes push a new SelectedIndex, an Invalidate, or both, into the owning control. The typed
 * members do the work, while the object-based IList members cast and forward to them, so a
 * non-TabStripItem argument throws an InvalidCastException.
 */
using System;
using System.Collections;

namespace TabStrip
{
	/// <summary>
	/// Summary description for TabStripItemCollection.
	/// </summary>
	public class TabStripItemCollection : System.Collections.IList
	{
		/// <summary>
		/// The array starts with ten slots and count tracks how many are in use; the control is
		/// kept so later changes can repaint and reselect it.
		/// </summary>
		public TabStripItemCollection(TabStripControl c)
		{
			items = new TabStripItem[10];
			count = 0;
			control = c;
		}

		
		#region ICollection Members

		public void CopyTo(Array a, int index)
		{
			// Copies only the used slots, so the destination needs room for count items from index
			// onward.
			System.Array.Copy(items, 0, a, index, count);
		}

		public int Count
		{
			get
			{
				return count;
			}
		}

		public bool IsSynchronized
		{
			get
			{
				return items.IsSynchronized;
			}
		}

		public object SyncRoot
		{
			get
			{
				return items.SyncRoot;
			}
		}

		#endregion

		#region IEnumerable Members

		public IEnumerator GetEnumerator()
		{
			return new TabStripItemEnumerator(this);
		}

		private class TabStripItemEnumerator : System.Collections.IEnumerator
		{
			private TabStripItemCollection coll;
			private int index;

			public TabStripItemEnumerator(TabStripItemCollection c )
			{
				coll = c;
				index = -1;
			}

			public object Current
			{
				get
				{
					// Reads through the collection's indexer on each call, so it reflects the
					// collection as it is now rather than a snapshot.
					return coll[index];
				}
			}

			public bool MoveNext()
			{
				// With count 3, MoveNext succeeds for indexes 0, 1 and 2 and then returns false.
				if(index < coll.Count-1)
				{
					index++;
					return true;
				}
				else
				{
					return false;
				}
			}

			public void Reset()
			{
				index = -1;
			}
		}

		#endregion

		#region IList Members

		public int Add(TabStripItem item)
		{
			if(count >= items.Length)
			{
				Resize();
			}
			
			// The item goes into the first free slot, and that position, the old count, is
			// returned.
			items[count++] = item;

      item.TextChanged += new EventHandler(ItemTextChanged);

			control.Invalidate();

			return count-1;
		}

    private void ItemTextChanged(object sender, EventArgs e)
    {
      control.Invalidate();
    }

		public void Clear()
		{
			for(int i = 0; i < count; ++i)
			{
				// A new delegate with the same target and method compares equal, so this removes
				// the handler added in Add or Insert.
				items[i].TextChanged -= new EventHandler(ItemTextChanged);
				items[i] = null;
			}
			count = 0;

      // -1 tells the control that no tab is selected now that none are left.
      control.SelectedIndex = -1;
      control.Invalidate();
		}

    int IList.Add(object o)
    {
      return Add((TabStripItem) o);
    }

    bool IList.Contains(object o)
    {
      return Contains((TabStripItem) o);
    }

    public bool Contains(TabStripItem item)
		{
			for(int i = 0; i < count; ++i )
			{
				if(items[i] == item)
					return true;
			}
			return false;
		}

    int IList.IndexOf(object o)
    {
      return IndexOf((TabStripItem) o);
    }

    public int IndexOf(TabStripItem item)
		{
			for(int i = 0; i<count; ++i)
			{
				if( items[i] == item)
					return i;
			}

			return -1;
		}

    void IList.Insert(int index, object o)
    {
      Insert(index, (TabStripItem) o);
    }

    public void Insert(int index, TabStripItem item)
		{
			// Check the index
			if(index < 0 || index > count)
				return;

			// If we are out of space, double the items size first
			if(count >= items.Length)
				Resize();

			// Now move the items up one
			int i = count;
			// Shifts from the end down to index so no item is overwritten before it moves; an
			// index equal to count appends.
			for(; i > index; i--)
			{
				items[i] = items[i-1];
			}

			// Insert the new item
			items[i] = item;
			item.TextChanged += new EventHandler(ItemTextChanged);
			
			// Increment item count
			count++;

      // The inserted tab becomes the selected one.
      control.SelectedIndex = i;

		}

    public bool IsFixedSize
    {
      get 
      {
        return false;
      }
    }

    public bool IsReadOnly
    {
      get
      {
        return false;
      }
    }

    void IList.Remove(object o)
    {
      Remove((TabStripItem) o);
    }

    public void Remove(TabStripItem item)
		{
			// First, we have to find the index of the item
			int index = 0;
			// If the item is found, the inner loop leaves index at the old last slot; if not,
			// index ends at count and the method returns without changes.
			for(; index < count; ++index)
			{
				if(items[index] == item)
				{
					item.TextChanged -= new EventHandler(ItemTextChanged);
					// Found it, now shift all of the items down
					for(; index<count-1; ++index )
					{
						items[index] = items[index+1];
					}
				
					items[index] = null;
					break;
				}
			}

			// Not found, nothing to remove
			if(index == count)
				return;

			// Decrement count
			count--;

      // Index equals the new count here, so this selects the new last item; removing the only item
      // gives -1.
      control.SelectedIndex = Math.Min(index, count - 1);
		}

    public void RemoveAt(int index)
    {
			// Saved because the shift loop below advances index.
			int indexToSelect = index;

      // Check bounds
      if (index < 0 || index >= count)
        return;
      items[index].TextChanged -= new EventHandler(ItemTextChanged);

      // Found it, shift all the items down
      while (index < count - 1)
      {
        items[index] = items[index + 1];
        index++;
      }

      // clear last item
      items[count - 1] = null;

      // Decrement the count
      count--;

      // Keeps the selection at the removed position, or at the new last tab when the last one
      // went; removing index 4 of 5 selects 3.
      control.SelectedIndex = Math.Min(indexToSelect, count - 1);
    }

    object IList.this[int index]
    {
      get
      {
        return items[index];
      }
      set
      {
        items[index] = (TabStripItem) value;
      }
    }

    public TabStripItem this[int index]
		{
			get
			{
				// Reads the array directly, so an index at or past count but below capacity
				// returns null instead of throwing.
				return items[index];
			}
			set
			{
				items[index] = value;				
			}
		}

		#endregion

		private void Resize()
		{
			int newSize = items.Length * 2;

			// A zero-length array would stay at zero when doubled, so it gets ten slots instead.
			if(items.Length == 0)
				newSize = 10;

			TabStripItem[] larger = new TabStripItem[newSize];

			int oldCount = items.Length;
			// Copies every slot of the old array, used or not, from the end downward.
			while(oldCount > 0)
			{
				oldCount--;
				larger[oldCount] = items[oldCount];
			}

			items = larger;
		}

		private TabStripItem[] items;
		private int count;
		private TabStripControl control;
	}
}
