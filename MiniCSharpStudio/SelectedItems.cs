/*
 * Holds the currently selected items and keeps the "Save" action's caption and availability in
 * step with them.
 */
using System.Collections.Generic;

namespace MiniCSharpStudio
{
    class SelectedItems:System.Collections.IEnumerable
    {
        private List<SelectedItem> items;
        private MiniCSharpDTE dte;

        public SelectedItems(MiniCSharpDTE dte)
        {
            this.dte = dte;
            items = new List<SelectedItem>();
        }

        public System.Collections.IEnumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }

        public void Clear()
        { 
            items.Clear();
            // An action with id "Save" must already be registered, since the id lookup returns
            // null for an unknown id.
            dte.Actions["Save"].Caption = "Save selected items";
            dte.Actions["Save"].IsAvailable = false;
        }

        public void Add(SelectedItem item)
        {
            items.Add(item);
            // For example, adding "Main.cs" first gives "Save 'Main.cs'", and a second Add
            // switches back to "Save selected items". The same item added twice counts as two.
            dte.Actions["Save"].Caption = items.Count == 1
                ? string.Format("Save '{0}'", item.Name)
                : "Save selected items";
            dte.Actions["Save"].IsAvailable = true;
        }
    }
}
