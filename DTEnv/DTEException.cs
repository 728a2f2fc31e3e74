using System;

namespace DTEnv
{
	/// <summary>
	/// Base class for all DTE specific exceptions.
	/// </summary>
	public class DTEException : System.Exception
	{
		/// <summary>
		/// Creates a new exception containing the specified message.
		/// </summary>
		/// <param name="message">A message describing an exception.</param>
		public DTEException(string message) : base(message)
		{}
	}
}
