/*
 * Holds a string constant typed as string, compares and hashes it by its text, and emits
 * LoadString when a value load is requested.
 */
using System;

namespace MiniCSharpInterpreter
{
	[Serializable]
	/// <summary>
	/// Represents a string constant.
	/// </summary>
	internal class StringLiteralNode : LiteralNode
	{
		
		//Constructor.
		public StringLiteralNode(string value)
			: base(new TypeReferenceNode("string"))
		{
			this.value = value;
		}
		
		private string value;

		public string Value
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

		public override bool Equals(object obj)
		{
			StringLiteralNode constant = obj as StringLiteralNode;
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

		public override void GenerateInstructions(InstructionSequence instructions,
			ExpressionInstructionsType type)
		{
			if ((type & ExpressionInstructionsType.LoadValue) != 0)
			{
				instructions.Add(InstructionCode.LoadString, value);
			}

			if ((type & ExpressionInstructionsType.StoreValue) != 0)
			{
				// A literal is never a store target, so a StoreValue request means analysis let
				// through an expression it should have rejected.
				throw new BadlyAnalyzedException();
			}
		}

	}
}
