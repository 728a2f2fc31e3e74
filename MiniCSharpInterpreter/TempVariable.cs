/*
 * Emits a load and/or store of a local slot chosen by Index.
 */
using System;

namespace MiniCSharpInterpreter
{
    class TempVariable
    {

        public int Index;

        public void GenerateInstructions(InstructionSequence instructions, ExpressionInstructionsType type)
        {

            // Both flags may be set together, in which case the load is emitted before the store.
            if ((type & ExpressionInstructionsType.LoadValue) != 0)
            {
                instructions.Add(InstructionCode.LoadLocal, Index);
            }
            if ((type & ExpressionInstructionsType.StoreValue) != 0)
            {
                instructions.Add(InstructionCode.StoreLocal, Index);
            }
        }

    }
}
