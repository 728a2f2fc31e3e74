/*
 * Holds a double constant typed as double, compares and hashes it by value, and emits a
 * LoadConstant with the double operand.
 */
using System;

namespace MiniCSharpInterpreter
{
	[Serializable]
	/// <summary>
	/// Represents a double constant.
	/// </summary>
	internal class DoubleLiteralNode : LiteralNode
	{
		
		//Constructor.
		public DoubleLiteralNode(double value)
			: base(new TypeReferenceNode("double"))
		{
			this.value = value;
		}

		private double value;

		public double Value
		{
			get
			{
				return value;
			}
		}
		
		public override object ValueAsObject
		{
			get
			{
				return value;
			}
		}
		
		public override void GenerateInstructions(InstructionSequence instructions,
			ExpressionInstructionsType type)
		{
			instructions.Add(InstructionCode.LoadConstant, value);
		}

		public override bool Equals(object obj)
		{
			DoubleLiteralNode constant = obj as DoubleLiteralNode;
			// Compares with ==, so a NaN literal never equals another NaN literal.
			return constant != null && constant.Value == Value;
		}

		public override int GetHashCode()
		{
			return value.GetHashCode();
		}

		public override string ToString()
		{
			// double.ToString uses the current culture, so 1.5 may print as "1,5".
			return value.ToString();
		}

	}
}
