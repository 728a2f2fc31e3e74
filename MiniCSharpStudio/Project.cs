/*
 * Keeps the state of the open project: name, project file path, command line arguments, saved flag
 * and its ProjectItems, and announces opening, closing and renaming through events. A null file
 * path means no project is open, and item operations depend on it. Create and Open set the file
 * path and raise Opened. The project file is XML: a project root with name and arguments
 * attributes and one projectItem child per file, whose file attribute holds a name relative to the
 * project directory. Save writes that layout and Open reads it back, loading each listed file
 * through Items.AddExisting after Opened fires.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml;

namespace MiniCSharpStudio
{
	internal class Project
	{
		/// <summary>
		/// Appended to the name by Create; Open accepts any path.
		/// </summary>
		private const string extensionString = ".mcsproj";

		public event EventHandler Opened;
		public event EventHandler Closed;
		public event System.ComponentModel.CancelEventHandler Closing;
		public event EventHandler Renamed;

		private string name;
		private string fileName;
		/// <summary>
		/// Cleared by changes to name, arguments or items; set by Save, Open and Close.
		/// </summary>
		private bool saved;
		private ProjectItems items;
		private MiniCSharpDTE dte;
		private string commandLineArguments;

		public Project(MiniCSharpDTE dte)
		{
			this.dte = dte;
			this.saved = false;
			this.items = new ProjectItems(this);
		}

		public string Name
		{
			get
			{
				return this.name;
			}
			set
			{
				if (this.name != value)
				{
					this.name = value;
					// Renaming marks the project unsaved and raises Renamed; assigning the same
					// name does neither.
					this.saved = false;
					this.OnRenamed();
				}
			}
		}

		public MiniCSharpDTE Dte
		{
			get
			{
				return this.dte;
			}
		}

		public string FileName
		{
			get
			{
				return this.fileName;
			}
		}

		public bool Saved
		{
			get
			{
				return this.saved;
			}
			set
			{
				this.saved = value;
			}
		}

		public ProjectItems Items
		{
			get
			{
				return this.items;
			}
		}

		public string CommandLineArguments
		{
			get { return this.commandLineArguments; }
			// Any assignment marks the project unsaved, even of the same value.
			set { this.commandLineArguments = value; this.saved = false; }
		}

		
		/// <summary>
		/// An existing project file throws rather than returning false; false means a Closing
		/// handler cancelled closing the current project. The new project is written to disk only
		/// when Save runs.
		/// </summary>
		public bool Create(string directory, string name)
		{
			string filePath = Path.Combine(directory, name + Project.extensionString);
			if (File.Exists(filePath))
			{
				throw new DTEnv.DTEException("Project file already exists");
			}

			// close current project
			bool success = this.Close(true);
			if (!success)
			{
				return false;
			}


			this.fileName = filePath;
			this.name = name;

			this.OnOpened();
			return true;
		}

		/// <summary>
		/// Returns true at once when no project is open; if a Closing handler cancels, returns
		/// false with nothing changed.
		/// </summary>
		public bool Close(bool save)
		{
			if (this.fileName == null)
			{
				return true;
			}

			bool canClose = this.OnClosing();

			if (canClose)
			{
				if (save)
				{
					this.Save();
				}
				// Clear removes each item and closes its open document with a prompt; saved is set
				// true afterwards because each removal marks the project unsaved.
				this.items.Clear();
				this.fileName = null;
				this.saved = true;
				this.name = null;
				this.commandLineArguments = null;

				canClose = true;

				foreach (ProjectItem item in this.Items)
				{
					if (item.Document != null)
					{
						canClose &= item.Document.Close(DTEnv.SaveChanges.No);
					}
				}
			}
			if (canClose)
			{
				// Closed is raised only when closing went through.
				this.OnClosed();
			}

			return canClose;
		}

		/// <summary>
		/// Returns false while a project is open; the caller must close it first.
		/// </summary>
		public bool Open(string fileName)
		{
			if (this.fileName != null)
			{
				return false;
			}

			bool success = this.Close(true);
			if (!success)
			{
				return false;
			}

			string dir = Path.GetDirectoryName(fileName);
			List<string> toLoad = new List<string>();
			string projectName = null;
			XmlDocument doc = new XmlDocument();
			// A null resolver stops the loader from fetching external resources such as DTDs or
			// external entities.
			doc.XmlResolver = null;
			try
			{
				doc.Load(fileName);

				// Only the first top-level project element is read; attributes other than name and
				// arguments are ignored.
				foreach (XmlNode nodeOuter in doc.ChildNodes)
				{
					if (nodeOuter.NodeType == XmlNodeType.Element && nodeOuter.Name == "project")
					{
						foreach (XmlAttribute attrOuter in nodeOuter.Attributes)
						{
							if (attrOuter.Name == "name")
							{
								projectName = attrOuter.Value;                                 
							}
							else if (attrOuter.Name == "arguments")
							{
								this.commandLineArguments = attrOuter.Value;
							}
						}
						foreach (XmlNode nodeInner in nodeOuter.ChildNodes)
						{
							if (nodeInner.NodeType == XmlNodeType.Element && nodeInner.Name == "projectItem")
							{
								foreach (XmlAttribute attr in nodeInner.Attributes)
								{
									// Only the first file attribute counts, made absolute against
									// the project file's directory: file="Main.cs" in
									// C:\p\a.mcsproj gives C:\p\Main.cs.
									if (attr.Name == "file")
									{
										toLoad.Add(Path.Combine(dir, attr.Value));
										break;
									}
								}								
							}
						}
						break;
					}
				}
			}
			catch (XmlException)
			{
				// Only XML parse errors are translated; file-system errors from Load propagate
				// unchanged.
				throw new DTEnv.DTEException("Specified file cannot be opened or is not well formated.");
			}
			
			this.fileName = fileName; // needed for AddExisting
			// State is assigned only after parsing succeeds, so a malformed file leaves the
			// project closed.
			this.name = projectName;
			this.saved = true;
			this.OnOpened();

			foreach (string str in toLoad)
			{
				// Each item loads on its own; one that fails, such as a missing file or duplicate,
				// is skipped and the rest still load.
				try
				{
					this.items.AddExisting(str);
				}
				catch (System.Exception)
				{
				}
			}
			return true;
		}

		public void Save()
		{
			// Does nothing without an open project.
			if (this.fileName == null)
			{
				return;
			}

			XmlDocument doc = new XmlDocument();
			XmlElement root = doc.CreateElement("project");
			doc.AppendChild(root);
			XmlAttribute nameAttr = doc.CreateAttribute("name");
			nameAttr.Value = this.name;
			root.Attributes.Append(nameAttr);
			XmlAttribute argsAttr = doc.CreateAttribute("arguments");
			argsAttr.Value = this.commandLineArguments;
			root.Attributes.Append(argsAttr);

			foreach (ProjectItem item in this.Items)
			{
				XmlElement c = doc.CreateElement("projectItem");
				root.AppendChild(c);
				XmlAttribute att = doc.CreateAttribute("file");
				// Only the file name is stored, which works because AddExisting and AddNew place
				// every item in the project directory.
				att.Value = Path.GetFileName(item.FileName);
				c.Attributes.Append(att);
			}

			// Creates the directory if missing, so a project made by Create in a new folder can be
			// saved.
			if (!Directory.Exists(Path.GetDirectoryName(this.fileName)))
			{
				Directory.CreateDirectory(Path.GetDirectoryName(this.fileName));
			}
			doc.Save(this.fileName);
			this.saved = true;
		}

		private void OnOpened()
		{
			if (this.Opened != null)
			{
				this.Opened(this, EventArgs.Empty);
			}
		}

		private void OnClosed()
		{
			if (this.Closed != null)
			{
				this.Closed(this, EventArgs.Empty);
			}
		}

		private bool OnClosing()
		{
			// Cancel starts false, so with no Closing handlers closing proceeds; any handler can
			// set it true to veto.
			System.ComponentModel.CancelEventArgs args = new System.ComponentModel.CancelEventArgs(false);
			if (this.Closing != null)
			{
				this.Closing(this, args);
			}
			return !args.Cancel;
		}

		private void OnRenamed()
		{
			if (this.Renamed != null)
			{
				this.Renamed(this, EventArgs.Empty);
			}
		}

	}
}
