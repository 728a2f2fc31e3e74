/*
 * Abstract base for interpreter instructions. Each holds a fixed code and implements Interpret
 * against an InterpretationEnvironment, and ToString shows only the code.
 */
using System;

namespace MiniCSharpInterpreter
{
    [Serializable]
    abstract class Instruction
    {
        private readonly InstructionCode instructionCode;

        public abstract void Interpret(InterpretationEnvironment env);

        public Instruction(InstructionCode code) { instructionCode = code; }

        public InstructionCode InstructionCode { get { return instructionCode; } }

        public override string ToString() { return instructionCode.ToString(); }
    }
}
