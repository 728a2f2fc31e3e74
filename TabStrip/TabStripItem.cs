using System;
using System.Drawing;

namespace TabStrip
{
    /// <summary>
    /// Represents an item of TabStrip control. <seealso cref="TabStrip.TabStripItemCollection"/>.
    /// </summary>
    public class TabStripItem
    {
        private Rectangle bounds = new Rectangle(0,0,0,0);
        private string text;
        private object boundObject;
        /// <summary>
        /// -1 means the item has no image in the strip's image list.
        /// </summary>
        private int imageIndex = -1;

        public event EventHandler TextChanged;

        /// <summary>
        /// Creates a new TabStripItem, binded to the specified object
        /// </summary>
        /// <param name="txt">Text of the Item</param>
        /// <param name="boundObj">the object to bind</param>
        public TabStripItem(string txt, object boundObj) 
        {
            text = txt;
            boundObject = boundObj;
            
        }
        
        public TabStripItem(object boundObj) 
        {
            text = "";
            boundObject = boundObj;
        }

        public TabStripItem(string txt) 
        {
            text = txt;
            boundObject = null;
        }

        public TabStripItem() 
        {
            text = "";
            boundObject = null;
        }
		
        /// <summary>
        /// Object that represents data in this box
        /// <remark> Can be any type of object</remark>
        /// </summary>
        public object BoundObject 
        {
            get {return boundObject;}
            set {boundObject=value;}
        }

        public Rectangle Bounds 
        {
            get { return bounds; }
        }

        public int ImageIndex
        {
            get {return imageIndex;}
            set {imageIndex=value;}
        }

        public string Text 
        {
            get {return text;}
            set 
            {
                // TextChanged fires only when the value really differs, so assigning the same text
                // does not trigger a repaint.
                if (text != value) 
                {
                    text=value;
                    if (TextChanged != null)
                        TextChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Height is set before Width; each is stored as passed, with no check for negatives.
        /// </summary>
        public void SetBounds(int x, int y, int width, int height) 
        {
            bounds.X=x;
            bounds.Y=y;
            bounds.Height=height;
            bounds.Width=width;
        }
    }
}
