using System.Collections;
using System.Collections.Generic;

namespace DTEnv
{
	/// <summary>
	/// Concrete implementation of ALL DTE's window configurations. 
	/// </summary>
	internal class ConcreteWindowConfigurations : WindowConfigurations, IEnumerable
	{
		#region Private fields
		private DTEnvironment dte;
		List<WindowConfiguration> windowConfigurations;
		private string activeConfigName;
		#endregion

		#region Constructor
		public ConcreteWindowConfigurations(DTEnvironment dte)
		{
			this.dte=dte;
			windowConfigurations = new List<WindowConfiguration>();
		}
		#endregion

		#region Window configuration management methods
		/// <summary>
		/// A name of active window configuration.
		/// </summary>
		public string ActiveConfigurationName
		{
			get{return activeConfigName;}
			// Setting the name does not check that a configuration of that name exists.
			set{activeConfigName = value;}
		}
		
		
		/// <summary>
		/// A number of window configurations known to a current environment. 
		/// </summary>
		public int Count
		{
			get{return windowConfigurations.Count;}
		}


		/// <summary>
		/// A host class that implements DTE functionality.
		/// </summary>
		public DTEnvironment DTE
		{
			get{return dte;}
		}


		/// <summary>
		/// Gets a window configuration by its name.
		/// </summary>
		/// <param name="name">Name of searched window configuration.</param>
		/// <returns></returns>
		public WindowConfiguration this[string name]
		{
			// Exact, case-sensitive match on Name; returns null when none matches, and a later
			// configuration with a repeated name is never returned.
			get
			{
				foreach(WindowConfiguration config in windowConfigurations)
				{					
					if(name == config.Name)
						return config;
				}
				return null;
			}
		}


		/// <summary>
		/// Adds a window configuration to the list of configurations.
		/// </summary>
		/// <param name="name">Name of window configuration.</param>
		/// <returns>Newly constructed window configuration.</returns>
		public WindowConfiguration Add(string name)
		{
			// Update is called before the configuration joins the list. A name already in use is
			// not rejected, so the indexer keeps returning the older one.
			ConcreteWindowConfiguration winconfig = new ConcreteWindowConfiguration(dte, name);
			
			winconfig.Update();

			windowConfigurations.Add(winconfig);

			return winconfig;
		}
		#endregion

		#region Enumerating & GetEnumerator() method
		public IEnumerator GetEnumerator()
		{
			return windowConfigurations.GetEnumerator();
		}
		#endregion
	}
}
