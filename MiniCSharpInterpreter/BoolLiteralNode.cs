/*
 * Holds a bool constant typed as bool, compares and hashes it by value, and emits it as a
 * LoadConstant with a one-byte operand.
 */
using System;

namespace MiniCSharpInterpreter
{
	[Serializable]
	/// <summary>
	/// Represents a bool constant.
	/// </summary>
	internal class BoolLiteralNode : LiteralNode
	{
		
		//Constructor.
		public BoolLiteralNode(bool value)
			: base(new TypeReferenceNode("bool"))
		{
			this.value = value;
		}

		private bool value;

		public bool Value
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
			// True becomes byte 1 and false byte 0; the requested instruction type is not
			// consulted, so the constant is always loaded.
			instructions.Add(InstructionCode.LoadConstant, (byte)(value ? 1 : 0));
		}
		
		public override bool Equals(object obj)
		{
			BoolLiteralNode constant = obj as BoolLiteralNode;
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
