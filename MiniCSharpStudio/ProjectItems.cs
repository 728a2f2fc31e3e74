/*
 * Holds one project's files as ProjectItem objects resolved into the owning project's directory,
 * and keeps the project's saved flag and listeners informed. Adding requires an open project and
 * rejects duplicate paths; an existing file from another directory is copied in first. Removal
 * detaches the item, closes its document with a prompt and raises ItemRemoved, and Delete also
 * removes the file from disk. Events pass the affected item as sender with empty arguments.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace MiniCSharpStudio
{
	internal class ProjectItems : System.Collections.IEnumerable
	{
		public event EventHandler ItemAdded;
		public event EventHandler ItemRemoved;
		public event EventHandler ItemRenamed;

		private List<ProjectItem> items;
		private Project owner;

		public ProjectItems(Project owner)
		{
			this.owner = owner;
			this.items = new List<ProjectItem>();
		}

		public int Count
		{
			get
			{
				return this.items.Count;
			}
		}

		public ProjectItem this[int i]
		{
			get
			{
				return this.items[i];
			}
		}

		/// <summary>
		/// Linear search by exact, case-sensitive path string; returns null when nothing matches.
		/// </summary>
		public ProjectItem this[string fileName]
		{
			get
			{
				foreach (ProjectItem item in this.items)
				{
					if (item.FileName == fileName)
					{
						return item;
					}
				}
				return null;
			}
		}

		public ProjectItem AddExisting(string name)
		{
			if (this.owner.FileName == null)
			{
				throw new DTEnv.DTEException("Project is not opened, cannot add item");
			}

			// Example: project C:\p\a.mcsproj and name D:\src\Util.cs give C:\p\Util.cs, which is
			// checked for duplicates before any copy.
			string filePath = Path.Combine(Path.GetDirectoryName(this.owner.FileName), Path.GetFileName(name));
			foreach (ProjectItem item in this.items)
			{
				if (item.FileName == filePath)
				{
					throw new DTEnv.DTEException("Project already contains this item");
				}
			}

			// copy file (if not in same dir)
			if (Path.GetDirectoryName(this.owner.FileName) != Path.GetDirectoryName(name))
			{
				try
				{
					// With overwrite false, an existing target throws; IO errors, including a
					// missing source, become DTEException with the same message.
					File.Copy(name, filePath, false);
				}
				catch (IOException e)
				{
					throw new DTEnv.DTEException(e.Message);
				}
			}

			ProjectItem newItem = new ProjectItem(this.owner.Dte, filePath);
			// Inside the class this adds the ItemRenamed delegate as it stands now, so handlers
			// subscribed to ItemRenamed later are not called for this item; DoItemRenamed is
			// always attached.
			newItem.Renamed += this.ItemRenamed;
			newItem.Renamed += this.DoItemRenamed;
			this.items.Add(newItem);
			this.owner.Saved = false;
			this.OnItemAdded(newItem);
			return newItem;
		}

		public ProjectItem AddNew(string name)
		{
			if (this.owner.FileName == null)
			{
				throw new DTEnv.DTEException("Project is not opened, cannot add item");
			}

			// Unlike AddExisting, the name is combined as given, so a relative subpath is kept.
			string filePath = Path.Combine(Path.GetDirectoryName(this.owner.FileName), name);

			// Refuses a name whose file already exists on disk, even if it is not part of the
			// project.
			if (File.Exists(filePath))
			{
				throw new DTEnv.DTEException("Cannot create new file, already exists.");
			}

			foreach (ProjectItem item in this.items)
			{
				if (item.FileName == filePath)
				{
					throw new DTEnv.DTEException("Project already contains this item");
				}
			}

			ProjectItem newItem = new ProjectItem(this.owner.Dte, filePath);
			newItem.Renamed += this.ItemRenamed;
			newItem.Renamed += this.DoItemRenamed;
			this.items.Add(newItem);
			this.owner.Saved = false;
			this.OnItemAdded(newItem);
			return newItem;
		}

		/// <summary>
		/// Null is ignored, so lookups in Remove and Delete that find nothing change nothing.
		/// </summary>
		private void Remove(ProjectItem item)
		{
			if (item != null)
			{
				this.items.Remove(item);
				this.owner.Saved = false;
				item.Renamed -= this.ItemRenamed;
				item.Renamed -= this.DoItemRenamed;
				if (item.Document != null)
				{
					item.Document.Close(DTEnv.SaveChanges.Prompt);
				}
				this.OnItemRemoved(item);
			}
		}

		public void Remove(string fileName)
		{
			ProjectItem item = null;
			foreach (ProjectItem i in this.items)
			{
				if (i.FileName == fileName)
				{
					item = i;
					break;
				}
			}

			this.Remove(item);
		}

		public void Delete(string fileName)
		{
			ProjectItem item = null;
			foreach (ProjectItem i in this.items)
			{
				if (i.FileName == fileName)
				{
					item = i;
					break;
				}
			}
			// The item is detached and its document closed before the file is deleted; if no item
			// matches, no file is deleted even if one exists at that path.
			this.Remove(item);

			try
			{
				if (item != null && File.Exists(item.FileName))
				{
					File.Delete(item.FileName);
				}
			}
			catch (IOException e)
			{
				throw new DTEnv.DTEException(e.Message);
			}
		}

		public void Clear()
		{
			// Walks backwards so removing by index never skips an item as the list shrinks.
			for (int i = this.Count - 1; i >= 0; i--)
			{
				this.Remove(this[i]);
			}
		}

		public System.Collections.IEnumerator GetEnumerator()
		{
			// Enumerates the live list, so adding or removing items inside a foreach throws
			// InvalidOperationException.
			return this.items.GetEnumerator();
		}

		private void OnItemAdded(ProjectItem item)
		{
			if (this.ItemAdded != null)
			{
				this.ItemAdded(item, EventArgs.Empty);
			}
		}

		private void OnItemRemoved(ProjectItem toRemove)
		{
			if (this.ItemRemoved != null)
			{
				this.ItemRemoved(toRemove, EventArgs.Empty);
			}
		}

		private void DoItemRenamed(object sender, EventArgs e)
		{
			// Any item rename marks the project unsaved, since the project file stores item names.
			this.owner.Saved = false;
		}

	}
}
