/*
 * Runs the stack-machine instructions that carry one integer operand against an
 * InterpretationEnvironment, reading and writing its evaluation stack, locals, arguments, object
 * fields and array elements. Every case that completes normally advances InstructionPointer by
 * one, so these instructions never jump. Null targets, out-of-range indexes and wrongly typed
 * array stores become InterpretationException codes, and an instruction code with no case here
 * raises BadlyAssembledException.
 */
using System;

namespace MiniCSharpInterpreter {
	[Serializable]
  class InstructionWithInt : Instruction {

		#region Fields

    /// <summary>
    /// Operand whose meaning depends on the code: a local, argument or field index, an array
    /// dimension count, or how many stack values to duplicate.
    /// </summary>
    int integer;

		#endregion

		#region Constructors
    
    public InstructionWithInt(InstructionCode code, int i) : base(code) {
      integer = i;
    }

		#endregion

		#region Interpretation

    public override void Interpret(InterpretationEnvironment env) {
      switch (InstructionCode) {
        case InstructionCode.LoadLocal:
          env.PushEvalStack(env.GetLocal(integer));
          env.InstructionPointer++;
          return;

        case InstructionCode.LoadLocalAddress:
          // Locals lie at or above BasePointer, so with BasePointer 10 and operand 2 the pushed
          // address is stack slot 12.
          env.PushEvalStack(new StackPointerData(env.BasePointer + integer));
          env.InstructionPointer++;
          return;

        case InstructionCode.LoadArgument:
          env.PushEvalStack(env.GetArgument(integer));
          env.InstructionPointer++;
          return;

        case InstructionCode.LoadArgumentAddress:
          // Arguments lie below BasePointer, with argument 0 at BasePointer - 1, so BasePointer 10
          // and operand 2 give slot 7.
          env.PushEvalStack(new StackPointerData(env.BasePointer - 1 - integer));
          env.InstructionPointer++;
          return;

        case InstructionCode.LoadField:
          ObjectData obj = env.PopEvalStack();
          if (obj is NullObjectData) {
            throw new InterpretationException(InterpretationExceptionCode.NullReference);
          }
          env.PushEvalStack(((ClassObjectData)obj).Fields[integer]);
          env.InstructionPointer++;
          return;

        case InstructionCode.LoadFieldAddress:
          obj = env.PopEvalStack();
          if (obj is NullObjectData) {
            throw new InterpretationException(InterpretationExceptionCode.NullReference);
          }
          env.PushEvalStack(new FieldPointerData(((ClassObjectData)obj).Fields, integer));
          env.InstructionPointer++;
          return;

        case InstructionCode.LoadElement:
          // Indexes are popped last-first, so with stack [arr, 1, 3] and operand 2 the array
          // becomes {1, 3} and arr is popped after them.
          int dimCount = integer;
          int[] indexes = new int[dimCount];
          for (int i = dimCount - 1; i >= 0; i--) {
            indexes[i] = ((Int32ObjectData) env.PopEvalStack()).Value;
          }          
          obj = env.PopEvalStack();
          if (obj is NullObjectData) {
            throw new InterpretationException(InterpretationExceptionCode.NullReference);
          }
          ArrayObjectData array = (ArrayObjectData) obj;
          try {
            env.PushEvalStack((ObjectData) array.Elements.GetValue(indexes));
          } catch (IndexOutOfRangeException) {
            throw new InterpretationException(InterpretationExceptionCode.IndexOutOfRange);
          }
          env.InstructionPointer++;
          return;

        case InstructionCode.LoadElementAddress:
          dimCount = integer;
          indexes = new int[dimCount];
          for (int i = dimCount - 1; i >= 0; i--) {
            indexes[i] = ((Int32ObjectData) env.PopEvalStack()).Value;
          }
          obj = env.PopEvalStack();
          if (obj is NullObjectData) {
            throw new InterpretationException(InterpretationExceptionCode.NullReference);
          }
          array = (ArrayObjectData) obj;
          // The element is not read here; the pointer keeps the array and indexes, so bounds are
          // not checked at this point.
          env.PushEvalStack(new ElementPointerData(array, indexes));
          env.InstructionPointer++;
          return;

        case InstructionCode.StoreLocal:
          ObjectData value = env.PopEvalStack();
          env.SetLocal(value, integer);
          env.InstructionPointer++;
          return;

        case InstructionCode.StoreArgument:
          value = env.PopEvalStack();
          env.SetArgument(value, integer);
          env.InstructionPointer++;
          return;

        case InstructionCode.StoreField:
          value = env.PopEvalStack();
          obj = env.PopEvalStack();
          if (obj is NullObjectData) {
            throw new InterpretationException(InterpretationExceptionCode.NullReference);
          }
          ((ClassObjectData)obj).Fields[integer] = value;
          env.InstructionPointer++;
          return;

        case InstructionCode.StoreElement:
          // Stack order is array, indexes, then the value on top, so the value is popped first.
          value = env.PopEvalStack();
          dimCount = integer;
          indexes = new int[dimCount];
          for (int i = dimCount - 1; i >= 0; i--) {
            indexes[i] = ((Int32ObjectData) env.PopEvalStack()).Value;
          }
          obj = env.PopEvalStack();
          if (obj is NullObjectData) {
            throw new InterpretationException(InterpretationExceptionCode.NullReference);
          }
          array = (ArrayObjectData) obj;
          // Only reference-type values are checked: a value whose type neither equals nor derives
          // from the array's element type is rejected before anything is written.
          if (value is ReferenceTypeObjectData && !((ReferenceTypeObjectData) value).TypeDeclaration.DerivesFromOrEqualsTo(((ArrayDeclarationNode) array.TypeDeclaration).ElementType.TypeDeclaration)) {
            throw new InterpretationException(InterpretationExceptionCode.ArrayTypeMismatch);
          }
          try {
            array.Elements.SetValue(value, indexes);
          } catch (IndexOutOfRangeException) {
            throw new InterpretationException(InterpretationExceptionCode.IndexOutOfRange);
          }
          env.InstructionPointer++;
          return;

        case InstructionCode.Duplicate:
          // Copies the top operand-many values while keeping their order: operand 2 on [a, b]
          // leaves [a, b, a, b], and operand 0 changes nothing.
          ObjectData[] values = new ObjectData[integer];
          // Filling from the end back undoes the reverse order in which values come off the stack.
          for (int i = 1; i <= integer; i++) {
            values[integer - i] = env.PopEvalStack();
          }
          for (int i = 0; i < integer; i++) {
            env.PushEvalStack(values[i]);
          }
          for (int i = 0; i < integer; i++) {
            env.PushEvalStack(values[i]);
          }
          env.InstructionPointer++;
          return;

        default:
          throw new BadlyAssembledException();
      }
    }

    public override string ToString() {
      // Shows the base text followed by the operand, for example a field index or dimension count.
      return base.ToString() + " " + integer.ToString();
    }

    #endregion

  }
}
