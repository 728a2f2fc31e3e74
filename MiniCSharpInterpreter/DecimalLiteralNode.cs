/*
 * Holds a decimal constant typed as decimal, compares and hashes it by value, and emits a
 * LoadConstant with the decimal operand.
 */
using System;
using MiniCSharpInterpreter;

namespace MiniCSharpInterpreter
{
	[Serializable]
	/// <summary>
	/// Represents a decimal constant.
	/// </summary>
	internal class DecimalLiteralNode : LiteralNode
	{
		
		//Constructor.
		public DecimalLiteralNode(decimal value)
			: base(new TypeReferenceNode("decimal"))
		{
			this.value = value;
		}

		private decimal value;

		public decimal Value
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
			// The instruction type flags are not consulted.
			instructions.Add(InstructionCode.LoadConstant, value);
		}

		public override bool Equals(object obj)
		{
			DecimalLiteralNode constant = obj as DecimalLiteralNode;
			// Decimal equality ignores trailing zeros, so the literals 1.0 and 1.00 are equal,
			// while ToString keeps the scale and prints "1.00".
			return constant != null && constant.Value == Value;
		}

		public override int GetHashCode()
		{
			return value.GetHashCode();
		}

		public override string ToString()
		{
			return value.ToString();
		}

	}
}
