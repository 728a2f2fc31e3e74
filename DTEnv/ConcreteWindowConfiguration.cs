/*
 * Saves and restores a named layout of action bars and tool windows. Update records the location,
 * size and visibility of each non-popup bar, and the dock position, floating state, size and
 * hidden state of each tool window. Apply writes those values back, matching items by id. Both
 * lists start empty, so Apply changes nothing until Update has run. Saved ids that no longer match
 * anything are skipped, and items added since the last Update keep their current layout.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace DTEnv
{
    class ConcreteWindowConfiguration : WindowConfiguration
    {
        /// <summary>
        /// One entry per non-popup action bar, keyed by the bar's id.
        /// </summary>
        private class ActionBarSetting
        {
            public string Id;
            public bool Visible;
            public Point Location;
            public Size Size;
        }

        /// <summary>
        /// One entry per tool window, keyed by the window's id.
        /// </summary>
        private class ToolWindowSetting
        {
            public string Id;
            public bool AutoHides;
            public bool IsFloating;
            public DockPosition DockPosition;
            public Size Size;
            public bool Hidden;
        }

        private DTEnvironment dte;
        private string name;

        private List<ActionBarSetting> actionBarSettings;
        private List<ToolWindowSetting> toolWindowSettings;

        public ConcreteWindowConfiguration(DTEnvironment dte, string name)
        {
            this.dte = dte;
            this.name = name;
            actionBarSettings = new List<ActionBarSetting>();
            toolWindowSettings = new List<ToolWindowSetting>();
        }

        public DTEnvironment DTE
        {
            get { return dte; }
        }

        public string Name
        {
            get { return name; }
        }

        public void Apply()
        {
            foreach (ActionBarSetting setting in actionBarSettings)
            {
                // The id indexer returns null for an unknown id, so settings for bars that no
                // longer exist are skipped.
                ActionBar bar = dte.ActionBars[setting.Id];
                if (bar != null)
                {
                    bar.Location = setting.Location;
                    bar.Size = setting.Size;
                    bar.Visible = setting.Visible;
                }
            }

            foreach (ToolWindowSetting setting in toolWindowSettings)
            {
                // The as-cast also drops a window whose id now belongs to something other than a
                // ToolWindow.
                ToolWindow win = dte.Windows[setting.Id] as ToolWindow;
                if (win != null)
                {
                    win.DockPosition = setting.DockPosition;
                    win.Size = setting.Size;
                    win.IsFloating = setting.IsFloating;
                    // Visibility changes only on a mismatch. A window saved as hidden is closed
                    // without saving, and one saved as shown is activated. A window already in the
                    // saved state is left untouched.
                    if (win.Hidden != setting.Hidden)
                    {
                        if (setting.Hidden)
                            win.Close(SaveChanges.No);
                        else
                            win.Activate();
                    }
                }
            }
        }

        public void Update()
        {
            // Clearing first makes each Update a full replacement, so bars removed since the last
            // snapshot drop out of it.
            actionBarSettings.Clear();
            foreach (ActionBar item in dte.ActionBars)
            {
                // Popup bars are skipped because they are drop-downs rather than docked bars, and
                // have no layout to keep.
                if (item.Type != ActionBarType.Popup)
                {
                    ActionBarSetting setting = new ActionBarSetting();
                    setting.Id = item.Id;
                    setting.Location = item.Location;
                    setting.Size = item.Size;
                    setting.Visible = item.Visible;
                    actionBarSettings.Add(setting);
                }
            }

            // Tool window settings are rebuilt from scratch as well.
            toolWindowSettings.Clear();
            foreach (Window item in dte.Windows)
            {
                ToolWindow toolWindow = item as ToolWindow;
                if (toolWindow != null)
                {
                    ToolWindowSetting setting = new ToolWindowSetting();
                    setting.Id = toolWindow.Id;
                    setting.DockPosition = toolWindow.DockPosition;
                    setting.Hidden = toolWindow.Hidden;
                    setting.IsFloating = toolWindow.IsFloating;
                    setting.Size = toolWindow.Size;
                    toolWindowSettings.Add(setting);
                }
            }
        }
    }
}
