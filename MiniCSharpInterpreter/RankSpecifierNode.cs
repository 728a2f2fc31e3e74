namespace MiniCSharpInterpreter
{
	/// <summary>
	/// Represents a rank specifier node.
	/// </summary>
	internal class RankSpecifierNode : ProgramNode
	{
		//Constructor.
		public RankSpecifierNode(int ranks)
		{
			// Holds the rank count passed in by the parser; the setter allows it to be changed
			// later.
			rankCount = ranks;
		}

		private int rankCount;

		public int RankCount
		{
			get
			{
				return rankCount;
			}
			set
			{
				rankCount = value;
			}
		}
	}
}
