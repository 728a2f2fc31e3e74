/*
 * Executes the instructions that take no operand: discarding a value, loading and storing through
 * a pointer, the arithmetic, bitwise and comparison operators, and returning from a function
 * member. Every operand comes from the evaluation stack of the shared InterpretationEnvironment,
 * and results are pushed back onto it. The binary and unary cases go to two private helpers. These
 * choose the computation from the data type of the left or only operand and narrow Int8 and Int16
 * results to that type's width. Return works on the activation stack instead: it discards the
 * current frame and restores the caller's member, instruction pointer and base pointer.
 */
using System;

namespace MiniCSharpInterpreter {

  [Serializable]
  class InstructionWithoutParameter : Instruction {

    #region Constructors

    /// <summary>
    /// Only the code is stored; everything an operation needs comes from the stack at
    /// interpretation time.
    /// </summary>
    public InstructionWithoutParameter(InstructionCode code) : base(code) {
    }

    #endregion

    #region Interpretation

    /// <summary>
    /// Executes one operand-less instruction against the environment; every case except Return
    /// advances the instruction pointer by one, and an unknown code is treated as a badly assembled
    /// program.
    /// </summary>
    public override void Interpret(InterpretationEnvironment env) {
      switch (InstructionCode) {
        case InstructionCode.Pop:
          // The popped value is discarded; only the stack depth changes.
          ObjectData obj = env.PopEvalStack();
          env.InstructionPointer++;
          return;

        case InstructionCode.LoadFromAddress:
          obj = env.PopEvalStack();
          // Anything other than a pointer on top of the stack points to wrongly emitted code, not
          // to an error in the user program, so BadlyAssembledException is raised.
          PointerData ptrData = obj as PointerData;
          if (ptrData != null) {
            // The value read through the pointer replaces the pointer itself, so the stack depth
            // is unchanged.
            env.PushEvalStack(env.GetValueAtPointer(ptrData));
          } else {
            throw new BadlyAssembledException();
          }
          env.InstructionPointer++;
          return;

        case InstructionCode.StoreToAddress:
          // The pointer is on top and the value below it, so code storing through an address must
          // push the value before the pointer.
          obj = env.PopEvalStack();
          ObjectData value = env.PopEvalStack();
          ptrData = obj as PointerData;
          if (ptrData != null) {
            // Both operands are consumed and nothing is pushed, so a store shrinks the stack by
            // two.
            env.SetValueAtPointer(ptrData, value);
          } else {
            throw new BadlyAssembledException();
          }
          env.InstructionPointer++;
          return;

        case InstructionCode.Add:
        case InstructionCode.Subtract:
        case InstructionCode.Multiply:
        case InstructionCode.Devide:
        case InstructionCode.Remainder:
        case InstructionCode.ShiftLeft:
        case InstructionCode.ShiftRight:
        case InstructionCode.And:
        case InstructionCode.Or:
        case InstructionCode.Xor:
        case InstructionCode.Equal:
        case InstructionCode.LessThan:
        case InstructionCode.GreaterThan:
        case InstructionCode.LessOrEqualThan:
        case InstructionCode.GreaterOrEqualThan:
          // Arithmetic, bitwise and comparison codes share one helper that pops two operands and
          // pushes one result, so the stack shrinks by one.
          PerformBinaryArithmeticOperation(InstructionCode, env);
          // The pointer advances only after the helper returns, so an exception leaves it on the
          // instruction that failed.
          env.InstructionPointer++;
          return;

        case InstructionCode.Not:
        case InstructionCode.Negate:
          // A unary operation replaces the top value, so the stack depth is unchanged.
          PerformUnaryArithmeticOperation(InstructionCode, env);
          env.InstructionPointer++;
          return;

        case InstructionCode.Return:
          // The frame holds the formal parameters and local variables, plus one slot for the
          // receiver when the member is not static; a static member with 2 parameters and 3 locals
          // drops 5 slots, an instance one drops 6.
          int frameSlotCount = env.ActualFunctionMember.FormalParameters.Count + env.ActualFunctionMember.LocalVariablesCount; 
          if (!env.ActualFunctionMember.OtherModifiers.Contains(TypeMemberModifier.Static)) {
            frameSlotCount++;
          }
          // Frame slots must be removed before the saved member, instruction pointer and base
          // pointer can be popped, because those three sit beneath them on the activation stack.
          env.CleanActivationStack(frameSlotCount);
          // The pops run in reverse of the order in which the call saved these values, so the call
          // must have pushed the base pointer, then the instruction pointer, then the member.
          env.ActualFunctionMember = (FunctionMemberNode) env.PopActivationStack();
          // The casts require these slots to hold a FunctionMemberNode and two int values, so the
          // call must have saved exactly those.
          env.InstructionPointer = (int) env.PopActivationStack();
          env.BasePointer = (int) env.PopActivationStack();
          // The restored pointer addresses the call instruction, so it is advanced to resume after
          // the call.
          env.InstructionPointer++;
          return;

        default:
          // Any code not listed, including those handled by the operand-carrying instruction
          // classes, is rejected as badly assembled.
          throw new BadlyAssembledException();
      }
    }

    /// <summary>
    /// Pops one operand and pushes a value of the same data type; Not is defined only for the
    /// integer types, and Negate also covers the floating and decimal types.
    /// </summary>
    private void PerformUnaryArithmeticOperation(InstructionCode code, InterpretationEnvironment env) {
      ObjectData obj = env.PopEvalStack();
      ObjectData result = null;
      switch (code) {
        case InstructionCode.Not:
          // The operand's data type at run time chooses the case.
          switch (obj.Type) {
            // The byte cast truncates to eight bits, so Not of 0 yields 255.
            case ObjectDataType.Int8: result = new Int8ObjectData((byte) (~((Int8ObjectData) obj).Value)); break;
            case ObjectDataType.Int16: result = new Int16ObjectData((short) (~((Int16ObjectData) obj).Value)); break;
            // For Int32 and Int64 the complement keeps the operand's type, so no narrowing cast is
            // needed; Not of 0 gives -1.
            case ObjectDataType.Int32: result = new Int32ObjectData(~((Int32ObjectData) obj).Value); break;
            case ObjectDataType.Int64: result = new Int64ObjectData(~((Int64ObjectData) obj).Value); break;
            // A floating or decimal operand to Not lands here.
            default: throw new BadlyAssembledException();
          }
          break;
        case InstructionCode.Negate:
          switch (obj.Type) {
            // Negating a byte wraps modulo 256, so 1 becomes 255.
            case ObjectDataType.Int8: result = new Int8ObjectData((byte) (-((Int8ObjectData) obj).Value)); break;
            // Int16 negation wraps the same way: -(-32768) is 32768 as an int, which the cast
            // turns back into -32768.
            case ObjectDataType.Int16: result = new Int16ObjectData((short) (-((Int16ObjectData) obj).Value)); break;
            case ObjectDataType.Int32: result = new Int32ObjectData(-((Int32ObjectData) obj).Value); break;
            case ObjectDataType.Int64: result = new Int64ObjectData(-((Int64ObjectData) obj).Value); break;
            // Floating negation only flips the sign, so 0.0 becomes -0.0.
            case ObjectDataType.Float32: result = new Float32ObjectData((float) (-((Float32ObjectData) obj).Value)); break;
            case ObjectDataType.Float64: result = new Float64ObjectData((double) (-((Float64ObjectData) obj).Value)); break;
            // Decimal negation is exact and cannot overflow, because the decimal range is
            // symmetric.
            case ObjectDataType.Decimal: result = new DecimalObjectData(-((DecimalObjectData) obj).Value); break;
            default: throw new BadlyAssembledException();
          }
          break;
        default:
          throw new BadlyAssembledException();
      }
      // Every path that leaves result null throws first, so a value is always pushed here.
      env.PushEvalStack(result);
    }

    /// <summary>
    /// The right operand was pushed last and is popped first. The left operand's type selects the
    /// case, and the right operand is cast to the same wrapper, so mixed operand types fail with an
    /// invalid cast rather than being converted.
    /// </summary>
    private void PerformBinaryArithmeticOperation(InstructionCode code, InterpretationEnvironment env) {
      // Popping the right operand first matters for the non-commutative operators: with 10 pushed
      // and then 3, Subtract computes 10 - 3 = 7, not -7.
      ObjectData rightChild = env.PopEvalStack();
      ObjectData leftChild = env.PopEvalStack();
      ObjectData result = null;

      switch (code) {
        case InstructionCode.Add:
          switch (leftChild.Type) {
            // Int8 results are truncated to eight bits, so 200 + 100 yields 44; wider types wrap
            // according to the default unchecked arithmetic.
            case ObjectDataType.Int8: result = new Int8ObjectData((byte) (((Int8ObjectData) leftChild).Value + ((Int8ObjectData) rightChild).Value)); break;
            // Int16 results are likewise cut to sixteen bits, so 30000 + 10000 yields -25536.
            case ObjectDataType.Int16: result = new Int16ObjectData((short) (((Int16ObjectData) leftChild).Value + ((Int16ObjectData) rightChild).Value)); break;
            // Int32 and Int64 keep their native width, so int.MaxValue + 1 wraps to int.MinValue
            // under unchecked arithmetic.
            case ObjectDataType.Int32: result = new Int32ObjectData(((Int32ObjectData) leftChild).Value + ((Int32ObjectData) rightChild).Value); break;
            case ObjectDataType.Int64: result = new Int64ObjectData(((Int64ObjectData) leftChild).Value + ((Int64ObjectData) rightChild).Value); break;
            // Float and double overflow yields infinity, not an exception.
            case ObjectDataType.Float32: result = new Float32ObjectData((float) (((Float32ObjectData) leftChild).Value + ((Float32ObjectData) rightChild).Value)); break;
            case ObjectDataType.Float64: result = new Float64ObjectData((double) (((Float64ObjectData) leftChild).Value + ((Float64ObjectData) rightChild).Value)); break;
            // Decimal arithmetic does not wrap: a result beyond the decimal range throws
            // OverflowException, which this method does not catch.
            case ObjectDataType.Decimal: result = new DecimalObjectData(((DecimalObjectData) leftChild).Value + ((DecimalObjectData) rightChild).Value); break;
            default: throw new BadlyAssembledException();
          }
          break;

        case InstructionCode.Subtract:
          switch (leftChild.Type) {
            // Byte subtraction wraps too: 10 - 20 is -10 as an int, which the cast turns into 246.
            case ObjectDataType.Int8: result = new Int8ObjectData((byte) (((Int8ObjectData) leftChild).Value - ((Int8ObjectData) rightChild).Value)); break;
            case ObjectDataType.Int16: result = new Int16ObjectData((short) (((Int16ObjectData) leftChild).Value - ((Int16ObjectData) rightChild).Value)); break;
            case ObjectDataType.Int32: result = new Int32ObjectData(((Int32ObjectData) leftChild).Value - ((Int32ObjectData) rightChild).Value); break;
            case ObjectDataType.Int64: result = new Int64ObjectData(((Int64ObjectData) leftChild).Value - ((Int64ObjectData) rightChild).Value); break;
            case ObjectDataType.Float32: result = new Float32ObjectData((float) (((Float32ObjectData) leftChild).Value - ((Float32ObjectData) rightChild).Value)); break;
            case ObjectDataType.Float64: result = new Float64ObjectData((double) (((Float64ObjectData) leftChild).Value - ((Float64ObjectData) rightChild).Value)); break;
            case ObjectDataType.Decimal: result = new DecimalObjectData(((DecimalObjectData) leftChild).Value - ((DecimalObjectData) rightChild).Value); break;
            default: throw new BadlyAssembledException();
          }
          break;

        case InstructionCode.Multiply:
          switch (leftChild.Type) {
            // The product is computed as an int and then truncated, so 16 * 16 = 256 yields 0.
            case ObjectDataType.Int8: result = new Int8ObjectData((byte) (((Int8ObjectData) leftChild).Value * ((Int8ObjectData) rightChild).Value)); break;
            case ObjectDataType.Int16: result = new Int16ObjectData((short) (((Int16ObjectData) leftChild).Value * ((Int16ObjectData) rightChild).Value)); break;
            case ObjectDataType.Int32: result = new Int32ObjectData(((Int32ObjectData) leftChild).Value * ((Int32ObjectData) rightChild).Value); break;
            case ObjectDataType.Int64: result = new Int64ObjectData(((Int64ObjectData) leftChild).Value * ((Int64ObjectData) rightChild).Value); break;
            case ObjectDataType.Float32: result = new Float32ObjectData((float) (((Float32ObjectData) leftChild).Value * ((Float32ObjectData) rightChild).Value)); break;
            case ObjectDataType.Float64: result = new Float64ObjectData((double) (((Float64ObjectData) leftChild).Value * ((Float64ObjectData) rightChild).Value)); break;
            case ObjectDataType.Decimal: result = new DecimalObjectData(((DecimalObjectData) leftChild).Value * ((DecimalObjectData) rightChild).Value); break;
            default: throw new BadlyAssembledException();
          }
          break;

        case InstructionCode.Devide:
          // Integer and decimal division by zero raise DivideByZeroException, which is reported as
          // a language runtime error; float and double division by zero yield infinity or NaN and
          // are not caught.
          try {
            switch (leftChild.Type) {
              // Integer division truncates toward zero: 7 / 2 gives 3, and for Int32 -7 / 2 gives
              // -3.
              case ObjectDataType.Int8: result = new Int8ObjectData((byte) (((Int8ObjectData) leftChild).Value / ((Int8ObjectData) rightChild).Value)); break;
              case ObjectDataType.Int16: result = new Int16ObjectData((short) (((Int16ObjectData) leftChild).Value / ((Int16ObjectData) rightChild).Value)); break;
              case ObjectDataType.Int32: result = new Int32ObjectData(((Int32ObjectData) leftChild).Value / ((Int32ObjectData) rightChild).Value); break;
              case ObjectDataType.Int64: result = new Int64ObjectData(((Int64ObjectData) leftChild).Value / ((Int64ObjectData) rightChild).Value); break;
              case ObjectDataType.Float32: result = new Float32ObjectData((float) (((Float32ObjectData) leftChild).Value / ((Float32ObjectData) rightChild).Value)); break;
              case ObjectDataType.Float64: result = new Float64ObjectData((double) (((Float64ObjectData) leftChild).Value / ((Float64ObjectData) rightChild).Value)); break;
              case ObjectDataType.Decimal: result = new DecimalObjectData(((DecimalObjectData) leftChild).Value / ((DecimalObjectData) rightChild).Value); break;
              default: throw new BadlyAssembledException();
            }
          } catch (DivideByZeroException) {
            throw new InterpretationException(InterpretationExceptionCode.DivisionByZero);
          }
          break;

        case InstructionCode.Remainder:
          try {
            switch (leftChild.Type) {
              // The remainder takes the sign of the dividend, so for Int32 -7 % 2 gives -1 and 7 %
              // -2 gives 1.
              case ObjectDataType.Int8: result = new Int8ObjectData((byte) (((Int8ObjectData) leftChild).Value % ((Int8ObjectData) rightChild).Value)); break;
              case ObjectDataType.Int16: result = new Int16ObjectData((short) (((Int16ObjectData) leftChild).Value % ((Int16ObjectData) rightChild).Value)); break;
              case ObjectDataType.Int32: result = new Int32ObjectData(((Int32ObjectData) leftChild).Value % ((Int32ObjectData) rightChild).Value); break;
              case ObjectDataType.Int64: result = new Int64ObjectData(((Int64ObjectData) leftChild).Value % ((Int64ObjectData) rightChild).Value); break;
              // Float and double remainders by zero return NaN, so only the integer and decimal
              // cases reach the catch below.
              case ObjectDataType.Float32: result = new Float32ObjectData((float) (((Float32ObjectData) leftChild).Value % ((Float32ObjectData) rightChild).Value)); break;
              case ObjectDataType.Float64: result = new Float64ObjectData((double) (((Float64ObjectData) leftChild).Value % ((Float64ObjectData) rightChild).Value)); break;
              case ObjectDataType.Decimal: result = new DecimalObjectData(((DecimalObjectData) leftChild).Value % ((DecimalObjectData) rightChild).Value); break;
              default: throw new BadlyAssembledException();
            }
          } catch (DivideByZeroException) {
            // As with Devide, a zero divisor becomes the language-level DivisionByZero error.
            throw new InterpretationException(InterpretationExceptionCode.DivisionByZero);
          }
          break;

        case InstructionCode.ShiftLeft:
          switch (leftChild.Type) {
            // The shift count is always an Int32 whatever the left operand's type.
            case ObjectDataType.Int8: result = new Int8ObjectData((byte) (((Int8ObjectData) leftChild).Value << ((Int32ObjectData) rightChild).Value)); break;
            // Int8 and Int16 operands are widened to int before shifting, and the cast then drops
            // the bits above their width: a byte 1 << 8 yields 0.
            case ObjectDataType.Int16: result = new Int16ObjectData((short) (((Int16ObjectData) leftChild).Value << ((Int32ObjectData) rightChild).Value)); break;
            // The shift count is masked to the operand's width: an Int32 shift uses the low five
            // bits, so x << 33 equals x << 1, and an Int64 shift uses the low six.
            case ObjectDataType.Int32: result = new Int32ObjectData(((Int32ObjectData) leftChild).Value << ((Int32ObjectData) rightChild).Value); break;
            case ObjectDataType.Int64: result = new Int64ObjectData(((Int64ObjectData) leftChild).Value << ((Int32ObjectData) rightChild).Value); break;
            default: throw new BadlyAssembledException();
          }
          break;

        case InstructionCode.ShiftRight:
          switch (leftChild.Type) {
            // Right shifts of the signed types copy the sign bit, so Int32 -8 >> 1 gives -4, while
            // the unsigned byte fills with zeros.
            case ObjectDataType.Int8: result = new Int8ObjectData((byte) (((Int8ObjectData) leftChild).Value >> ((Int32ObjectData) rightChild).Value)); break;
            case ObjectDataType.Int16: result = new Int16ObjectData((short) (((Int16ObjectData) leftChild).Value >> ((Int32ObjectData) rightChild).Value)); break;
            case ObjectDataType.Int32: result = new Int32ObjectData(((Int32ObjectData) leftChild).Value >> ((Int32ObjectData) rightChild).Value); break;
            case ObjectDataType.Int64: result = new Int64ObjectData(((Int64ObjectData) leftChild).Value >> ((Int32ObjectData) rightChild).Value); break;
            default: throw new BadlyAssembledException();
          }
          break;

        case InstructionCode.And:
          switch (leftChild.Type) {
            // Bitwise operators accept only the four integer types; float, double and decimal
            // operands reach the default case.
            case ObjectDataType.Int8: result = new Int8ObjectData((byte) (((Int8ObjectData) leftChild).Value & ((Int8ObjectData) rightChild).Value)); break;
            case ObjectDataType.Int16: result = new Int16ObjectData((short) (((Int16ObjectData) leftChild).Value & ((Int16ObjectData) rightChild).Value)); break;
            case ObjectDataType.Int32: result = new Int32ObjectData(((Int32ObjectData) leftChild).Value & ((Int32ObjectData) rightChild).Value); break;
            case ObjectDataType.Int64: result = new Int64ObjectData(((Int64ObjectData) leftChild).Value & ((Int64ObjectData) rightChild).Value); break;
            default: throw new BadlyAssembledException();
          }
          break;

        case InstructionCode.Or:
          switch (leftChild.Type) {
            case ObjectDataType.Int8: result = new Int8ObjectData((byte) (((Int8ObjectData) leftChild).Value | ((Int8ObjectData) rightChild).Value)); break;
            case ObjectDataType.Int16: result = new Int16ObjectData((short) (((Int16ObjectData) leftChild).Value | ((Int16ObjectData) rightChild).Value)); break;
            case ObjectDataType.Int32: result = new Int32ObjectData(((Int32ObjectData) leftChild).Value | ((Int32ObjectData) rightChild).Value); break;
            case ObjectDataType.Int64: result = new Int64ObjectData(((Int64ObjectData) leftChild).Value | ((Int64ObjectData) rightChild).Value); break;
            default: throw new BadlyAssembledException();
          }
          break;

        case InstructionCode.Xor:
          switch (leftChild.Type) {
            case ObjectDataType.Int8: result = new Int8ObjectData((byte) (((Int8ObjectData) leftChild).Value ^ ((Int8ObjectData) rightChild).Value)); break;
            case ObjectDataType.Int16: result = new Int16ObjectData((short) (((Int16ObjectData) leftChild).Value ^ ((Int16ObjectData) rightChild).Value)); break;
            case ObjectDataType.Int32: result = new Int32ObjectData(((Int32ObjectData) leftChild).Value ^ ((Int32ObjectData) rightChild).Value); break;
            case ObjectDataType.Int64: result = new Int64ObjectData(((Int64ObjectData) leftChild).Value ^ ((Int64ObjectData) rightChild).Value); break;
            default: throw new BadlyAssembledException();
          }
          break;

        case InstructionCode.Equal:
          // Comparisons push an Int8 of 1 for true and 0 for false, the form the conditional
          // branches test.
          result = new Int8ObjectData((byte) (leftChild.Equals(rightChild) ? 1 : 0));
          break;

        case InstructionCode.LessThan:
          // Ordering depends on the operand wrapper implementing IComparable; a wrapper that does
          // not will fail this cast.
          result = new Int8ObjectData((byte) (((IComparable) leftChild).CompareTo(rightChild) < 0 ? 1 : 0));
          break;

        case InstructionCode.LessOrEqualThan:
          // CompareTo is called on the left operand with the right operand as its argument, and
          // its sign becomes 1 or 0, so 3 <= 3 pushes 1 and 4 <= 3 pushes 0.
          result = new Int8ObjectData((byte) (((IComparable) leftChild).CompareTo(rightChild) <= 0 ? 1 : 0));
          break;

        case InstructionCode.GreaterThan:
          // Because the result reads left relative to right, 5 > 3 pushes 1 and 3 > 5 pushes 0.
          result = new Int8ObjectData((byte) (((IComparable) leftChild).CompareTo(rightChild) > 0 ? 1 : 0));
          break;

        case InstructionCode.GreaterOrEqualThan:
          result = new Int8ObjectData((byte) (((IComparable) leftChild).CompareTo(rightChild) >= 0 ? 1 : 0));
          break;

        default:
          throw new BadlyAssembledException();
      }
      // Each binary operation leaves exactly one value: an Int8 flag for comparisons, and a value
      // of the left operand's type otherwise.
      env.PushEvalStack(result);
    }

		#endregion
  }
}
