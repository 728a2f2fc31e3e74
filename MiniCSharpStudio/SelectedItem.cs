/*
 * Wraps either a project or a project item, depending on the constructor used, and leaves the
 * other null; Name returns the project's name when a project is set, otherwise the item's name,
 * and null when the wrapped value was null.
 */
namespace MiniCSharpStudio
{
    class SelectedItem
    {
        private Project project;
        private ProjectItem projectItem;

        public SelectedItem(Project project)
        {
            this.project = project;
        }

        public SelectedItem(ProjectItem projectItem)
        {
            this.projectItem = projectItem;
        }

        public Project Project
        {
            get { return project;  }
        }

        public ProjectItem ProjectItem
        {
            get { return projectItem; }
        }

        public string Name
        {
            get
            {
                if (project != null)
                {
                    return project.Name;
                }
                else if (projectItem != null)
                {
                    return projectItem.Name;
                }
                return null;
            }
        }
    }
}
