/*
 * Holds a char constant typed as char, compares and hashes it by the character, and emits it as a
 * LoadConstant.
 */
using System;

namespace MiniCSharpInterpreter
{
	[Serializable]
	/// <summary>
	/// Represents a char constant.
	/// </summary>
	internal class CharLiteralNode : LiteralNode
	{
		
		//Constructor.
		public CharLiteralNode(char value)
			: base(new TypeReferenceNode("char"))
		{
			this.value = value;
		}

		private char value;

		public override object ValueAsObject
		{
			get
			{
				return value;
			}
		}

		public char Value
		{
			get
			{
				return value;
			}
		}

		public override void GenerateInstructions(InstructionSequence instructions,
			ExpressionInstructionsType type)
		{
			instructions.Add(InstructionCode.LoadConstant, (short)value);
		}

		public override bool Equals(object obj)
		{
			CharLiteralNode constant = obj as CharLiteralNode;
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
