/*
 * Keeps the environment's action bars in a list and builds each new one from its requested type.
 * Normal bars and menu bars are joined to a ToolStripPanel at a given point, while popup bars are
 * only listed. Lookup by id scans the list in insertion order and returns the first match, or null
 * when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DTEnv
{
    class ConcreteActionBars : ActionBars
    {
        private ConcreteDTE dte;
        private ToolStripPanel toolStripPanel;
        private List<ActionBar> actionBars;

        public ConcreteActionBars(ConcreteDTE dte, ToolStripPanel toolStripPanel)
        {
            this.dte = dte;
            this.toolStripPanel = toolStripPanel;
            this.actionBars = new List<ActionBar>();
        }

        public DTEnvironment DTEnvironment
        {
            get { return dte; }
        }

        public int Count
        {
            get { return actionBars.Count; }
        }

        /// <summary>
        /// This is a linear scan, so with duplicate ids the earliest added bar wins and later ones
        /// cannot be reached by id.
        /// </summary>
        public ActionBar this[string id]
        {
            get
            {
                foreach (ActionBar item in actionBars)
                {
                    if (item.Id == id)
                        return item;
                }
                return null;
            }
        }

        public System.Collections.IEnumerator GetEnumerator()
        {
            return actionBars.GetEnumerator();
        }

        public ActionBar Add(ActionBarType type, string id, string caption)
        {
            return Add(type, id, caption, 0, 0);
        }

        /// <summary>
        /// x and y go straight to ToolStripPanel.Join as panel coordinates, and the shorter
        /// overload passes 0,0. An unhandled type yields null, and nothing is joined or listed.
        /// </summary>
        public ActionBar Add(ActionBarType type, string id, string caption, int x, int y)
        {
            ActionBar result = null;
            switch (type)
            {
                case ActionBarType.Normal:
                    result = new ConcreteNormalBar(id, caption);
                    break;
                case ActionBarType.MenuBar:
                    result = new ConcreteMenuBar(id, caption);
                    break;
                case ActionBarType.Popup:
                    result = new ConcretePopupBar(id, caption);
                    break;
                default:
                    break;
            }

            if (result != null)
            {
                // Popup bars serve as drop-downs of menu items, which ConcreteMenuBarItem assigns
                // to DropDown, so they are never docked. Other bars are cast to ToolStrip, so
                // every non-popup bar class must derive from ToolStrip or this cast throws.
                if (result.Type != ActionBarType.Popup)
                    toolStripPanel.Join((ToolStrip)result,x,y);
                actionBars.Add(result);
            }

            return result;
        }

        public void Remove(string id)
        {
        }

    }
}
