/*
 * A Windows Forms control that draws a single row of tabs from a TabStripItemCollection and lets
 * the user select, double-click and scroll them. Each paint first recomputes every item's bounds
 * from startPos, the display style and the measured text, then draws each tab. In MoveTabs style
 * it then draws a button area on the right holding back, forward and close buttons. Scrolling only
 * changes startPos, which the next paint turns into new bounds, so hit testing and EnsureVisible
 * use the bounds from the last paint. Mouse down, move and up set hover and pressed flags whose
 * setters repaint only the affected button.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace TabStrip
{
	public class TabStripControl : UserControl
	{
		/// <summary>
		/// X coordinate where the first tab starts; scrolling shifts it, so it becomes negative
		/// once tabs are scrolled left. Changing TabsStyle resets it to 5.
		/// </summary>
		private int startPos = 5;
		/// <summary>
		/// Measured tab widths in the text styles are clamped between maxItemLength and
		/// minItemLength; minItemLength is also the floor for equal-width NarrowTabs layout.
		/// </summary>
		private int maxItemLength = 700;
		private int minItemLength = 10;
		/// <summary>
		/// Shared by all tab text drawing; the constructor sets ellipsis trimming, vertical
		/// centering and no wrapping, and TabTextTrimming exposes the trimming.
		/// </summary>
		private StringFormat strfmt = new StringFormat();

		private Color SelectedTabColor = SystemColors.Control;
		private Color SelectedTextColor = SystemColors.ControlDarkDark;
		private Color SeparatorColor = SystemColors.ControlDark;
		private Color TabBorderLightColor = SystemColors.ControlLightLight;
		private Color TabBorderDarkColor = SystemColors.ControlDarkDark;
		private Color TextColor = SystemColors.ControlText;
		private EventHandler afterSelect;
		private EventHandler beforeSelect;
		private EventHandler itemDoubleClick;
		private EventHandler closeButtonClick;
		private TabStripItemCollection items;
		/// <summary>
		/// May hold an out-of-range value, in which case selectedItem is null and no tab is drawn
		/// as selected.
		/// </summary>
		private int selectedIndex;
		/// <summary>
		/// Width reserved at the right edge for the three buttons: 46 in MoveTabs style and 0
		/// otherwise, so TabAreaWidth is the whole control without the buttons.
		/// </summary>
		private int buttonAreaWidth;
		private TabStripStyle style;
		private TabDisplayStyle tabDisplayStyle;
		private TabOrientation tabOrientation;
		private TabStripItem selectedItem;
		/// <summary>
		/// When false, the arrow is drawn filled instead of outlined and no hover border is drawn.
		/// </summary>
		bool backButtonEnabled = true;
		bool forwardButtonEnabled = true;
		private ImageList imageList;

		/// <summary>
		/// Set by a left mouse down inside a button and cleared together on mouse up.
		/// </summary>
		private bool backButtonPressed, forwardButtonPressed, closeButtonPressed;
		private Rectangle backButtonBounds, forwardButtonBounds, closeButtonBounds;
		private bool backButtonOver, forwardButtonOver, closeButtonOver;

		/// <summary>
		/// Each private flag property repaints only its own button rectangle, and only when the
		/// value actually changes, so repeated mouse moves in the same state cause no redraw.
		/// </summary>
		private bool BackButtonEnabled
		{
			get { return backButtonEnabled; }
			set
			{
				if (value != backButtonEnabled)
				{
					backButtonEnabled = value;
					Invalidate(backButtonBounds);
				}
			}
		}

		private bool ForwardButtonEnabled
		{
			get { return forwardButtonEnabled; }
			set
			{
				if (value != forwardButtonEnabled)
				{	
					forwardButtonEnabled = value;
					Invalidate(forwardButtonBounds);
				}
			}
		}

		private bool BackButtonOver
		{
			get { return backButtonOver; }
			set
			{
				if (value != backButtonOver)
				{
					backButtonOver = value;
					Invalidate(backButtonBounds);
				}
			}
		}


		private bool ForwardButtonOver
		{
			get { return forwardButtonOver; }
			set
			{
				if (value != forwardButtonOver)
				{
					forwardButtonOver = value;
					Invalidate(forwardButtonBounds);
				}
			}
		}

		private bool CloseButtonOver
		{
			get { return closeButtonOver; }
			set
			{
				if (value != closeButtonOver)
				{
					closeButtonOver = value;
					Invalidate(closeButtonBounds);
				}
			}
		}

		private bool BackButtonPressed
		{
			get { return backButtonPressed; }
			set
			{
				if (value != backButtonPressed)
				{
					backButtonPressed = value;
					Invalidate(backButtonBounds);
				}
			}
		}


		private bool ForwardButtonPressed
		{
			get { return forwardButtonPressed; }
			set
			{
				if (value != forwardButtonPressed)
				{
					forwardButtonPressed = value;
					Invalidate(forwardButtonBounds);
				}
			}
		}

		private bool CloseButtonPressed
		{
			get { return closeButtonPressed; }
			set
			{
				if (value != closeButtonPressed)
				{
					closeButtonPressed = value;
					Invalidate(closeButtonBounds);
				}
			}
		}

		/// <summary>
		/// The event accessors are synchronized on the instance; the backing delegates are invoked
		/// directly after a null check.
		/// </summary>
		public event EventHandler AfterSelect
		{
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			add { afterSelect += value; }
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			remove { afterSelect -= value; }
		}

		public event EventHandler BeforeSelect
		{
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			add { beforeSelect += value; }
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			remove { beforeSelect -= value; }
		}

		public event EventHandler ItemDoubleClick
		{
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			add { itemDoubleClick += value; }
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			remove { itemDoubleClick -= value; }
		}

		public event EventHandler CloseButtonClick
		{
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			add { closeButtonClick += value; }
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			remove { closeButtonClick -= value; }
		}

		/// <summary>
		/// BackColor is assigned twice and the later fixed colour wins. The default MoveTabs style
		/// goes with the 46-pixel button area, matching what the TabsStyle setter would choose.
		/// Images are 16x16, and magenta is treated as transparent.
		/// </summary>
		public TabStripControl()
		{
			BackColor = SystemColors.Info;
			Name = "TabStripControl";

			Size = new Size(296, 21);

			imageList = new ImageList();
			imageList.ImageSize = new Size(16, 16);
			imageList.TransparentColor = Color.Magenta;
			items = new TabStripItemCollection(this);
			strfmt.Trimming = StringTrimming.EllipsisCharacter;
			strfmt.LineAlignment = StringAlignment.Center;
			style = TabStripStyle.MoveTabs;
			buttonAreaWidth = 46;
			strfmt.FormatFlags = StringFormatFlags.NoWrap;
			BackColor = System.Drawing.Color.FromArgb(247, 243, 233);
			ForeColor = System.Drawing.SystemColors.GrayText;
		}

		public TabStripItemCollection Items
		{
			get { return items; }
		}

		public int MaximumItemLength
		{
			get
			{
				return maxItemLength;
			}
			set
			{
				maxItemLength = value;
				this.Invalidate();
			}
		}

		public int MinimumItemLength
		{
			get
			{
				return minItemLength;
			}
			set
			{
				minItemLength = value;
				this.Invalidate();
			}
		}

		/// <summary>
		/// BeforeSelect is raised before the value changes and cannot stop it. Any value is
		/// accepted: an out-of-range index yields a null SelectedItem and EnsureVisible ignores it.
		/// Both events fire even when the same index is set again.
		/// </summary>
		public int SelectedIndex
		{
			get
			{
				return selectedIndex;
			}
			set
			{
				if (beforeSelect != null)
				{	
					beforeSelect(this, EventArgs.Empty);
				}

				selectedIndex = value; 
				if (selectedIndex >= 0 && selectedIndex < items.Count)
				{
					selectedItem = items[selectedIndex];
				}
				else
				{
					selectedItem = null;
				}		
				EnsureVisible(selectedIndex);
				Invalidate();
				
				if (afterSelect != null)
				{	
					afterSelect(this, EventArgs.Empty);
				}
				
				
			}
		}

		public TabStripItem SelectedItem
		{
			get
			{
				return selectedItem;
			}
		}

		public StringTrimming TabTextTrimming
		{
			get { return strfmt.Trimming; }
			set
			{
				strfmt.Trimming = value;
				this.Invalidate();
			}
		}

		/// <summary>
		/// Switching style resets scrolling to the start and adds or removes the button area.
		/// </summary>
		public TabStripStyle TabsStyle
		{
			get { return style; }
			set
			{
				style = value;
				startPos = 5;
				buttonAreaWidth = (style == TabStripStyle.MoveTabs) ? 46 : 0;
				Invalidate();
			}
		}

		public TabOrientation TabOrientation
		{
			get { return tabOrientation; }
			set
			{
				tabOrientation = value;
				Invalidate();
			}
		}


		public TabDisplayStyle TabDisplayStyle
		{
			get { return tabDisplayStyle; }
			set
			{
				tabDisplayStyle = value;
				Invalidate();
			}
		}

		public ImageList ImageList
		{
			get { return imageList; }
		}


		/// <summary>
		/// For example, a control 296 pixels wide in MoveTabs style leaves 250 pixels for tabs.
		/// </summary>
		private int TabAreaWidth
		{
			get { return Width - buttonAreaWidth; }
		}


		/// <summary>
		/// Shifts startPos by how far the item lies outside the range 0 to TabAreaWidth, using
		/// bounds from the last paint. It adds a 20-pixel margin so part of the neighbouring tab
		/// shows, except at the first or last item. For example, a middle tab with Right 270 and
		/// TabAreaWidth 250 moves startPos left by 20 + 2 + 20 = 42. A middle tab with Left -30
		/// moves it right by 30 + 20 = 50.
		/// </summary>
		public void EnsureVisible(int index)
		{
			if (index < 0 || index >= items.Count)
				return;

			if (items[index].Bounds.Left < 0)
			{
				startPos -= items[index].Bounds.Left;
				if (index > 0)
					startPos += 20;
			}
			else if (items[index].Bounds.Right > TabAreaWidth)
			{
				startPos -= (items[index].Bounds.Right - TabAreaWidth) + 2;
				if (index < items.Count - 1)
					startPos -= 20;
			}

			Invalidate();
		}

		/// <summary>
		/// Moves startPos by offset times items.Count pixels in the direction of offset's sign. For
		/// example, offset 3 with 4 items adds 12; offset 0 or an empty collection leaves it
		/// unchanged.
		/// </summary>
		public void AnimatedOffsetBounds(int offset)
		{
			if (offset > 0)
			{
				for (int i = 0; i < offset; i++)
				{
					for (int t = 0; t < items.Count; t++)
					{
						startPos++;
					}
					Invalidate();
				}
			}
			else
			{
				for (int i = 0; i < -offset; i++)
				{
					for (int t = 0; t < items.Count; t++)
					{
						startPos--;
					}
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Bounds are recomputed before drawing because tab drawing, mouse hit testing and
		/// EnsureVisible all read them. The buttons are drawn last so they cover any tab that
		/// extends under the button area.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			RecalcutateBounds(e.Graphics);

			for (int i = 0; i < items.Count; i++)
			{
				DrawTab(items[i], i == selectedIndex, e.Graphics);
			}

			if (TabsStyle == TabStripStyle.MoveTabs)
			{
				DrawButtonsArea(e.Graphics);
			}
		}


		/// <summary>
		/// A button shows hover only while neither of the other buttons is held pressed.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			BackButtonOver = backButtonBounds.Contains(e.X, e.Y) && !forwardButtonPressed && !closeButtonPressed;
			ForwardButtonOver = forwardButtonBounds.Contains(e.X, e.Y) && !backButtonPressed && !closeButtonPressed;
			CloseButtonOver = closeButtonBounds.Contains(e.X, e.Y) && !forwardButtonPressed && !backButtonPressed;
			base.OnMouseMove(e);
		}

		/// <summary>
		/// An action runs only when the pointer is released over the same button that was pressed.
		/// Back scrolls to the first item and forward to the last. Close raises CloseButtonClick
		/// only when items exist and does not remove anything itself.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			if (backButtonBounds.Contains(e.X, e.Y) && BackButtonPressed)
			{
				EnsureVisible(0);
			}

			if (forwardButtonBounds.Contains(e.X, e.Y) && ForwardButtonPressed && items.Count > 0)
				EnsureVisible(items.Count - 1);


			if (closeButtonBounds.Contains(e.X, e.Y) && CloseButtonPressed && items.Count > 0 && closeButtonClick != null)
				closeButtonClick(this, EventArgs.Empty);


			// The fields are cleared directly, bypassing the property setters, so the button area
			// is invalidated explicitly.
			backButtonPressed = forwardButtonPressed = closeButtonPressed = false;
			Invalidate(new Rectangle(TabAreaWidth, 0, buttonAreaWidth, this.Height));

			// The base handler, and so the MouseUp event, runs only for releases over the tab
			// area.
			if (e.X < TabAreaWidth)
				base.OnMouseUp(e);

		}

		/// <summary>
		/// Left clicks in the button area press at most one button and never reach the base
		/// handler; other mouse buttons there fall through to the tab hit test.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (e.X >= TabAreaWidth && e.Button == MouseButtons.Left)
			{
				if (backButtonBounds.Contains(e.X, e.Y)) { BackButtonPressed = true; return; }
				if (forwardButtonBounds.Contains(e.X, e.Y)) { ForwardButtonPressed = true; return; }
				if (closeButtonBounds.Contains(e.X, e.Y))
					CloseButtonPressed = true;

				return;
			}

			// Clicking a tab selects it, raising both selection events even when it is already
			// selected. A double click then also raises ItemDoubleClick. The base handler, and so
			// MouseDown, runs only when no tab was hit.
			for (int i = 0; i < items.Count; i++)
			{
				if (items[i].Bounds.Contains(e.X, e.Y))
				{
					SelectedIndex = i;
					if (e.Clicks == 2)
					{
						if (itemDoubleClick != null)
						{
							itemDoubleClick(this, EventArgs.Empty);
						}
					}
					return;
				}
			}

			base.OnMouseDown(e);
		}


		/// <summary>
		/// The three 14x15 buttons sit side by side at y 4: back from Width - 46, forward from
		/// Width - 32 and close from Width - 18, leaving a 4-pixel right margin.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			closeButtonBounds = new Rectangle(Width - 18, 4, 14, 15);
			forwardButtonBounds = new Rectangle(Width - 32, 4, 14, 15);
			backButtonBounds = new Rectangle(Width - 46, 4, 14, 15);
			Invalidate();
			base.OnResize(e);
		}

		/// <summary>
		/// Lays tabs left to right from startPos at full control height. Text width is the measured
		/// width rounded up plus 6, clamped to the min and max; image-and-text styles then add the
		/// image width plus 2. For example, text measuring 40.3 gives 47, or 65 with a 16-pixel
		/// image. ImageOnly gives 22 regardless of the limits.
		/// </summary>
		private void RecalcutateBounds(Graphics g)
		{
			int x = startPos;
			Font font = Font;

			for (int i = 0; i < items.Count; i++)
			{
				int itemLength = 0;
				switch (tabDisplayStyle)
				{
					case TabDisplayStyle.TextOnly:
						itemLength = (int)Math.Ceiling(g.MeasureString(items[i].Text, font).Width) + 6;
						itemLength = Math.Max(Math.Min(maxItemLength, itemLength), minItemLength);
						break;

					case TabDisplayStyle.ImageOnly:
						itemLength = imageList.ImageSize.Width + 6;
						break;
                    
					case TabDisplayStyle.ImageBeforeText:
					case TabDisplayStyle.ImageAfterText:
						itemLength = (int)Math.Ceiling(g.MeasureString(items[i].Text, font).Width) + 6;
						itemLength = Math.Max(Math.Min(maxItemLength, itemLength), minItemLength);
						itemLength += imageList.ImageSize.Width + 2;
						break;
                        
				}

				items[i].SetBounds(x, 0, itemLength, Height);
				x += itemLength;
			}

			// In NarrowTabs style, overflowing tabs are all given one equal width, floored and
			// never below the minimum. For example, a TabAreaWidth of 296 with 5 items gives (296
			// - 10) / 5 = 57.2, which floors to 57.
			if (style == TabStripStyle.NarrowTabs && x > TabAreaWidth)
			{
				int itemWidth = (int)Math.Floor((float)(TabAreaWidth - 10) / items.Count);
				if (itemWidth < minItemLength)
					itemWidth = minItemLength;

				x = startPos;
				for (int i = 0; i < items.Count; i++)
				{
					items[i].SetBounds(x, 0, itemWidth, Height);
					x += itemWidth;
				}
			}
		}

		/// <summary>
		/// The selected tab gets a fill, a 3D border and a baseline that runs from the control's
		/// left edge to the tab and from the tab to the right edge. The orientation decides which
		/// side the tab opens on. Unselected tabs get only a separator line one pixel right of
		/// their edge.
		/// </summary>
		private void DrawTab(TabStripItem item, bool selected, Graphics g)
		{
			Rectangle bounds = item.Bounds;
			if (selected)
			{
				Brush fillBrush = new SolidBrush(SelectedTabColor);
				Pen upperLeftBorder = new Pen(TabBorderLightColor);
				Pen bottomRightBorder = new Pen(TabBorderDarkColor);
				if (tabOrientation == TabOrientation.FromDownToUp)
				{
					g.FillRectangle(fillBrush, bounds.Left, bounds.Top, bounds.Width, bounds.Height - 1);
					g.DrawLine(bottomRightBorder, 0, bounds.Top, bounds.Left, bounds.Top);
					g.DrawLine(bottomRightBorder, bounds.Right - 1, bounds.Top, Width, bounds.Top);
					g.DrawLine(upperLeftBorder, bounds.Left, bounds.Top, bounds.Left, bounds.Bottom - 2);
					g.DrawLine(bottomRightBorder, bounds.Left + 1, bounds.Bottom - 2, bounds.Right - 1, bounds.Bottom - 2);
					g.DrawLine(bottomRightBorder, bounds.Right - 1, bounds.Bottom - 2, bounds.Right - 1, bounds.Top);
				}
				else
				{
					g.FillRectangle(fillBrush, bounds.Left, bounds.Top + 2, bounds.Width, bounds.Height);
					g.DrawLine(upperLeftBorder, 0, bounds.Bottom - 1, bounds.Left, bounds.Bottom - 1);
					g.DrawLine(upperLeftBorder, bounds.Right, bounds.Bottom - 1, Width, bounds.Bottom - 1);
					g.DrawLine(upperLeftBorder, bounds.Left, bounds.Bottom, bounds.Left, bounds.Top + 2);
					g.DrawLine(upperLeftBorder, bounds.Left, bounds.Top + 2, bounds.Right, bounds.Top + 2);
					g.DrawLine(bottomRightBorder, bounds.Right, bounds.Top + 3, bounds.Right, bounds.Bottom - 1);
				}
				fillBrush.Dispose();
				upperLeftBorder.Dispose();
				bottomRightBorder.Dispose();
			}
			else
			{
				Pen separatorPen = new Pen(SeparatorColor);
				g.DrawLine(separatorPen, bounds.Right + 1, bounds.Top + 4, bounds.Right + 1, bounds.Bottom - 3);
				separatorPen.Dispose();
			}


			int imageIndex = item.ImageIndex;
			Brush textBrush = new SolidBrush(TextColor);
			int imageWidth = imageList.ImageSize.Width;
			// Outside FromDownToUp the selected fill starts 2 pixels down, and in FromUpToDown the
			// text is shifted by the same amount.
			int textYOffset = (tabOrientation == TabOrientation.FromUpToDown) ? 2 : 0;

			switch (tabDisplayStyle)
			{
				case TabDisplayStyle.TextOnly:
					// Text is inset 4 pixels. Images are drawn only when ImageIndex is valid for
					// the ImageList, but the image styles always reserve image space.
					RectangleF rc1 = new RectangleF(bounds.X + 4, bounds.Y + textYOffset, bounds.Width - 3, bounds.Height - 2);
					g.DrawString(item.Text, Font, textBrush, rc1, strfmt);
					break;
				case TabDisplayStyle.ImageOnly:
					if (imageIndex >= 0 && imageIndex < imageList.Images.Count)
					{
						imageList.Draw(g, bounds.X + 4, bounds.Y + 2, item.ImageIndex);
					}
					break;
				case TabDisplayStyle.ImageBeforeText:
					if (imageIndex >= 0 && imageIndex < imageList.Images.Count)
					{
						imageList.Draw(g, bounds.X + 4, bounds.Y + 2, item.ImageIndex);
					}

					// The text starts after the image plus the same 2-pixel gap that
					// RecalcutateBounds added.
					RectangleF rc3 = new RectangleF(bounds.X + imageWidth + 2 + 4, bounds.Y + textYOffset, bounds.Width - imageWidth - 2 - 3, bounds.Height - 2);
					g.DrawString(item.Text, Font, textBrush, rc3, strfmt);
					break;
				case TabDisplayStyle.ImageAfterText:
					if (imageIndex >= 0 && imageIndex < imageList.Images.Count)
					{
						// The image fills the space reserved after the text, 4 pixels from the right
						// edge.
						imageList.Draw(g, bounds.Right - imageWidth - 4, bounds.Y + 2, item.ImageIndex);
					}


					RectangleF rc2 = new RectangleF(bounds.X + 4, bounds.Y + textYOffset, bounds.Width - imageWidth - 2 - 3, bounds.Height - 2);
					g.DrawString(item.Text, Font, textBrush, rc2, strfmt);
					break;
			}
			textBrush.Dispose();
		}

		/// <summary>
		/// The area is first erased with BackColor so tabs scrolled under it are hidden. A line is
		/// then drawn along the bottom, and the back, forward and close buttons are drawn in that
		/// order.
		/// </summary>
		private void DrawButtonsArea(Graphics g)
		{
			Brush eraseBrush = new SolidBrush(BackColor);
			g.FillRectangle(eraseBrush, Width - buttonAreaWidth, 0, buttonAreaWidth, Height - 1);
			eraseBrush.Dispose();

			Pen borderPen = new Pen(TabBorderLightColor);
			g.DrawLine(borderPen, Width - buttonAreaWidth, Height - 1, Width, Height);
			borderPen.Dispose();
			DrawButton(1, g);
			DrawButton(2, g);
			DrawButton(3, g);

		}

		/// <summary>
		/// Argument 1 draws back, 2 forward and 3 close; any other value draws nothing and leaves
		/// enabled false. Arrows are outlined when enabled and filled when disabled. The close
		/// cross draws each diagonal twice, one pixel apart.
		/// </summary>
		private void DrawButton(int i, Graphics g)
		{
			Pen arrowPen = new Pen(TabBorderDarkColor);

			bool over = false, pressed = false, enabled = false;
			Rectangle bounds = closeButtonBounds;
			switch (i)
			{
				case 1:
					over = BackButtonOver;
					pressed = BackButtonPressed;
					enabled = BackButtonEnabled;
					bounds = backButtonBounds;
					Point[] pts1 = { new Point(bounds.Left + 4, bounds.Top + 7), new Point(bounds.Left + 8, bounds.Top + 3), new Point(bounds.Left + 8, bounds.Top + 11) };
					if (enabled)
						g.DrawPolygon(arrowPen, pts1);
					else
					{
						Brush b1 = new SolidBrush(TabBorderDarkColor);
						g.FillPolygon(b1, pts1);
						b1.Dispose();
					}
					break;

				case 2:
					over = ForwardButtonOver;
					pressed = ForwardButtonPressed;
					enabled = ForwardButtonEnabled;
					bounds = forwardButtonBounds;
					Point[] pts2 = { new Point(bounds.Left + 8, bounds.Top + 7), new Point(bounds.Left + 4, bounds.Top + 3), new Point(bounds.Left + 4, bounds.Top + 11) };
					if (enabled)
						g.DrawPolygon(arrowPen, pts2);
					else
					{
						Brush b2 = new SolidBrush(TabBorderDarkColor);
						g.FillPolygon(b2, pts2);
						b2.Dispose();
					}
					break;


				case 3:
					over = CloseButtonOver;
					pressed = CloseButtonPressed;
					enabled = true;
					bounds = closeButtonBounds;
					g.DrawLine(arrowPen, bounds.Left + 4, bounds.Top + 4, bounds.Right - 4, bounds.Bottom - 5);
					g.DrawLine(arrowPen, bounds.Left + 3, bounds.Top + 4, bounds.Right - 5, bounds.Bottom - 5);
					g.DrawLine(arrowPen, bounds.Left + 4, bounds.Bottom - 5, bounds.Right - 4, bounds.Top + 4);
					g.DrawLine(arrowPen, bounds.Left + 3, bounds.Bottom - 5, bounds.Right - 5, bounds.Top + 4);
					break;
			}

			// A border appears only for an enabled button under the pointer; when pressed, the
			// light and dark edges swap so the button looks sunken.
			if (enabled)
			{
				if (over)
				{
					Pen upperLeftPen, bottomRightPen;
					if (pressed)
					{
						bottomRightPen = new Pen(SelectedTabColor);
						upperLeftPen = new Pen(TextColor);
					}
					else
					{
						upperLeftPen = new Pen(SelectedTabColor);
						bottomRightPen = new Pen(TextColor);
					}
					g.DrawLine(upperLeftPen, bounds.Left, bounds.Top, bounds.Left, bounds.Bottom - 1);
					g.DrawLine(upperLeftPen, bounds.Left + 1, bounds.Top, bounds.Right - 1, bounds.Top);
					g.DrawLine(bottomRightPen, bounds.Left + 1, bounds.Bottom - 1, bounds.Right - 1, bounds.Bottom - 1);
					g.DrawLine(bottomRightPen, bounds.Right - 1, bounds.Top + 1, bounds.Right - 1, bounds.Bottom - 1);
					upperLeftPen.Dispose();
					bottomRightPen.Dispose();
				}
			}
			arrowPen.Dispose();
		}

	}
}
