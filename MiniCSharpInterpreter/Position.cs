namespace MiniCSharpInterpreter
{
	/// <summary>
	/// Represents the position of a program element in source code.
	/// </summary>
	public struct Position
	{
		//Constructor.
		public Position(int line, int column)
		{
			// The default Position (0, 0) is used for errors that have no location.
			Line = line;
			Column = column;
		}

		//Data.
		public readonly int Line;
		public readonly int Column;
	}
}
