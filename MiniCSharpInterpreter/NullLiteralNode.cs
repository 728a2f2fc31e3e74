/*
 * Represents the null constant, typed as object. All instances are equal and share one hash code,
 * and the node emits LoadNull whatever instruction type is requested.
 */
using System;

namespace MiniCSharpInterpreter
{
	[Serializable]
	/// <summary>
	/// Represents a null constant.
	/// </summary>
	internal class NullLiteralNode : LiteralNode
	{
		
		//Constructor.
		public NullLiteralNode()
			: base(new TypeReferenceNode("object"))
		{
		}

		public override bool Equals(object obj)
		{
			return obj as NullLiteralNode != null;
		}

		public override object ValueAsObject
		{
			get
			{
				return null;
			}
		}

		public override int GetHashCode()
		{
			return 1;
		}

		public override string ToString()
		{
			return "null";
		}

		public override void GenerateInstructions(InstructionSequence instructions,
			ExpressionInstructionsType type)
		{
			instructions.Add(InstructionCode.LoadNull);
		}

	}
}
