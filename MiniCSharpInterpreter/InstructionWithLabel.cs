/*
 * Runs the branch instructions, which move InstructionPointer to a label's Location instead of the
 * next instruction. The unconditional branch never reads the stack; the two conditional ones pop a
 * single value and jump or step forward depending on whether it is null or equal to an
 * Int8ObjectData of zero.
 */
using System;

namespace MiniCSharpInterpreter {

  [Serializable]
  class InstructionWithLabel : Instruction {

		#region Fields

    /// <summary>
    /// Target label; its Location is read every time the instruction runs.
    /// </summary>
    InstructionLabel label;

		#endregion

		#region Constructors

    public InstructionWithLabel(InstructionCode code, InstructionLabel label) : base(code) {
      this.label = label;
    }

    #endregion

    #region Interpretation

    public override void Interpret(InterpretationEnvironment env) {
      switch (InstructionCode) {
        case InstructionCode.Branch:
          env.InstructionPointer = label.Location;
          return;

        case InstructionCode.BranchIfZeroOrNull:
          ObjectData obj = env.PopEvalStack();
          // Zero is tested through Equals against an Int8ObjectData, so whether other zero values
          // match depends on that Equals.
          if (obj is NullObjectData || obj.Equals(new Int8ObjectData(0))) {
            env.InstructionPointer = label.Location;
          } else {
            env.InstructionPointer++;
          }
          return;

        case InstructionCode.BranchIfNotZeroOrNull:
          obj = env.PopEvalStack();
          // Jumps unless the value is null or zero, the opposite of BranchIfZeroOrNull.
          if (!(obj is NullObjectData) && !obj.Equals(new Int8ObjectData(0))) {
            env.InstructionPointer = label.Location;
          } else {
            env.InstructionPointer++;
          }
          return;

        default:
          throw new BadlyAssembledException();
      }
    }

    public override string ToString() {
      // Shows the jump target as "LAB-" followed by the label's location.
      return base.ToString() + " LAB-" + label.Location.ToString();
    }

    #endregion

  }
}
