namespace MiniCSharpInterpreter
{
	// Represents a single scanner token.
	class Token
	{
		/// <summary>
		/// The value is null for tokens that carry no value.
		/// </summary>
		public Token(int number, string name, object value, Position start, Position end, bool erroneous)
		{
			Number = number;
			Name = name;
			Value = value;
			StartPosition = start;
			EndPosition = end;
			Erroneous = erroneous;
		}

		// The token is undefined - this identifies an error token.
		public const int ErrorTokenNumber = 0;
		
		// The token number/code.
		public readonly int Number;
		// The token name.
		public readonly string Name;
		// Value of the token if it has one.
		public readonly object Value;
		// Start position of the token.
		public readonly Position StartPosition;
		// End position of the token.
		public readonly Position EndPosition;
		// True if there's an error in the token (or somewhere before it).
		public readonly bool Erroneous;
	}
}
