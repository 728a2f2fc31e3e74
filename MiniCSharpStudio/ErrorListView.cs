/*
 * Shows compiler errors as rows that mirror the shared error list. The constructor that takes the
 * environment subscribes to its ErrorAdded and ErrorRemoved events, so each added error becomes
 * one row and each removed error deletes its row. Double-clicking raises ErrorAccess carrying the
 * selected row's error. The parameterless constructor builds the columns but subscribes to no
 * error list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using MiniCSharpInterpreter;

namespace MiniCSharpStudio
{
	/// <summary>
	/// A ListView derived control, representing a list of compiler errors.
	/// </summary>
	internal class ErrorListView : System.Windows.Forms.ListView
	{
		#region Events
		[ToolboxItem(true)]
		public event ErrorAccessEventHandler ErrorAccess;
		#endregion

		#region Private fields
		private MiniCSharpDTE dte;
		#endregion

		#region Private controls
		private System.Windows.Forms.ColumnHeader codeColumnHeader;
		private System.Windows.Forms.ColumnHeader descriptionColumnHeader;
		private System.Windows.Forms.ColumnHeader fileColumnHeader;
		private System.Windows.Forms.ColumnHeader lineColumnHeader;
		private System.Windows.Forms.ColumnHeader columnColumnHeader;
		private System.Windows.Forms.ColumnHeader categoryColumnHeader;
		private System.Windows.Forms.ImageList imageList1;
		#endregion

		#region Required designer variable.
		private System.ComponentModel.IContainer components;
		#endregion

		#region Constructors
		public ErrorListView()
		{
			InitializeComponent();
		}

		public ErrorListView(MiniCSharpDTE dte)
		{
			this.dte = dte;
			this.dte.ErrorList.ErrorAdded += new CompilerErrorEventHandler(ErrorListErrorAdded);
			this.dte.ErrorList.ErrorRemoved += new CompilerErrorEventHandler(ErrorListErrorRemoved);
			InitializeComponent();
		}
		#endregion

		#region Event handlers
		private void ErrorListErrorAdded(CompilerError error)
		{
			ErrorListViewItem item = new ErrorListViewItem(error);
			this.Items.Add(item);
		}

		private void ErrorListErrorRemoved(CompilerError error)
		{
			for(int i=0;i<Items.Count;i++)
			{
				// Rows are matched by reference to the same error object, and each removal event
				// deletes only the first matching row.
				if( ((ErrorListViewItem)Items[i]).Error == error)
				{
					Items.RemoveAt(i);
					return;
				}
			}
		}

		private void ErrorListView_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			OnErrorAccess();
		}
		#endregion

		#region Event generation
		private void OnErrorAccess()
		{
			if(ErrorAccess!=null)
			{
				// Takes the first selected row, so a row must be selected when the double-click
				// arrives.
				ErrorAccess(this, new ErrorAccessEventArgs(((ErrorListViewItem)SelectedItems[0]).Error));
			}
		}
		#endregion

		#region Dispose
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Initialization
		/// <summary>
		/// The icon-only category column comes first. Image index 0 is keyed as the error image and
		/// 1 as the warning image, and ErrorListViewItem picks between them by IsWarning.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ErrorListView));
			this.codeColumnHeader = new System.Windows.Forms.ColumnHeader();
			this.descriptionColumnHeader = new System.Windows.Forms.ColumnHeader();
			this.fileColumnHeader = new System.Windows.Forms.ColumnHeader();
			this.lineColumnHeader = new System.Windows.Forms.ColumnHeader();
			this.columnColumnHeader = new System.Windows.Forms.ColumnHeader();
			this.categoryColumnHeader = new System.Windows.Forms.ColumnHeader();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.SuspendLayout();
			// 
			// codeColumnHeader
			// 
			this.codeColumnHeader.Text = "Code";
			// 
			// descriptionColumnHeader
			// 
			this.descriptionColumnHeader.Text = "Description";
			this.descriptionColumnHeader.Width = 400;
			// 
			// fileColumnHeader
			// 
			this.fileColumnHeader.Text = "File";
			this.fileColumnHeader.Width = 265;
			// 
			// lineColumnHeader
			// 
			this.lineColumnHeader.Text = "Line";
			// 
			// columnColumnHeader
			// 
			this.columnColumnHeader.Text = "Column";
			// 
			// categoryColumnHeader
			// 
			this.categoryColumnHeader.Text = "";
			this.categoryColumnHeader.Width = 20;
			// 
			// imageList1
			// 
			this.imageList1.ImageStream = (global::System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream"));
			this.imageList1.TransparentColor = System.Drawing.Color.Magenta;
			this.imageList1.Images.SetKeyName(0, "error-small.bmp");
			this.imageList1.Images.SetKeyName(1, "warning-small.bmp");
			// 
			// ErrorListView
			//
			this.AllowColumnReorder = true;
			this.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				this.categoryColumnHeader,
				this.codeColumnHeader,
				this.descriptionColumnHeader,
				this.fileColumnHeader,
				this.lineColumnHeader,
				this.columnColumnHeader});
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
			this.FullRowSelect = true;
			this.GridLines = true;
			this.ShowGroups = false;
			this.SmallImageList = this.imageList1;
			this.View = System.Windows.Forms.View.Details;
			this.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.ErrorListView_MouseDoubleClick);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
