using System.Windows.Forms;

namespace DTEnv
{
	/// <summary>
	/// Manages saving and distrubuting of DTE configuration information. 
	/// </summary>
	internal class DTEConfigurations
	{
		#region Constructor
		/// <summary>
		/// Holds no state; this empty constructor is its only member.
		/// </summary>
		public DTEConfigurations()
		{}
		#endregion
	}
}
