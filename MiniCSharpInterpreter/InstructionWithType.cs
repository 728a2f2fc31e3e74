/*
 * Executes the instructions that carry a type declaration as their operand: type tests and casts,
 * array creation, and boxing and unboxing. Interpret pops its operands from the evaluation stack
 * and checks them against the stored declaration. It then pushes one result and advances the
 * instruction pointer by one. Operand shapes that correctly generated code cannot produce raise
 * BadlyAssembledException. Failures a program can cause at run time, such as a failed cast, a
 * negative dimension or unboxing null, raise InterpretationException.
 */
using System;

namespace MiniCSharpInterpreter {
  [Serializable]
  class InstructionWithType : Instruction {

		#region Fields

    /// <summary>
    /// The declaration that every operation compares against or builds from; only the constructor
    /// sets it.
    /// </summary>
    TypeDeclarationNode typeDecl;

		#endregion

		#region Properties

    public TypeDeclarationNode TypeDeclaration {
      get { return typeDecl; }
    }

		#endregion

		#region Constructors

    public InstructionWithType(InstructionCode code, TypeDeclarationNode typeDecl) : base(code) {
			this.typeDecl = typeDecl;
		}

		#endregion

		#region Interpretation

    /// <summary>
    /// Executes an instruction whose operand is a type declaration.
    /// </summary>
    public override void Interpret(InterpretationEnvironment env) {
      switch (InstructionCode) {
        case InstructionCode.IsInstance:
          ObjectData obj = env.PopEvalStack();
          bool isInstance;
          // Null never counts as an instance, so a null input pushes null.
          if (obj is NullObjectData) {
            isInstance = false;
          } else if (obj is ReferenceTypeObjectData) {
            // A value whose declared type equals the target or derives from it passes and is
            // pushed unchanged; otherwise null is pushed.
            isInstance = ((ReferenceTypeObjectData) obj).TypeDeclaration.DerivesFromOrEqualsTo(TypeDeclaration);
          } else {
            throw new BadlyAssembledException();
          }
          if (isInstance) {
            env.PushEvalStack(obj);
          } else {
            env.PushEvalStack(NullObjectData.NullObject);
          }
          env.InstructionPointer++;
          return;

        case InstructionCode.CastClass:
          obj = env.PopEvalStack();
          // A null reference passes any class cast unchanged.
          if (obj is NullObjectData) {
            isInstance = true;
          } else if (obj is ReferenceTypeObjectData) {
            isInstance = ((ReferenceTypeObjectData) obj).TypeDeclaration.DerivesFromOrEqualsTo(TypeDeclaration);
          } else {
            throw new BadlyAssembledException();
          }
          // Only a non-null reference can reach this throw, so the cast in the exception arguments
          // cannot meet null; the error carries both the source and target declarations.
          if (!isInstance) {
            throw new InterpretationException(InterpretationExceptionCode.InvalidCastOperation, ((ReferenceTypeObjectData)obj).TypeDeclaration, TypeDeclaration);
          } else {
            env.PushEvalStack(obj);
          }
          env.InstructionPointer++;
          return;

        case InstructionCode.NewArray:
          // NewArray needs an array declaration, whose Rank fixes how many lengths are popped: a
          // rank-2 array pops two Int32 values.
          ArrayDeclarationNode arrayTypeDecl = typeDecl as ArrayDeclarationNode;
          if (arrayTypeDecl == null) {
            throw new BadlyAssembledException();
          }
          int[] dims = new int[arrayTypeDecl.Rank];
          // Dimension lengths are pushed first to last, so they are popped in reverse; any
          // negative length is a runtime error.
          for (int i = dims.Length - 1; i >= 0; i--) {
            dims[i] = ((Int32ObjectData) env.PopEvalStack()).Value;
            if (dims[i] < 0) {
              throw new InterpretationException(InterpretationExceptionCode.DimesionLengthCannotBeNegative);
            }
          }
          // Pushing 3 then 4 for a rank-2 array pops 4 into dims[1] and 3 into dims[0], giving
          // lengths {3, 4}.
          env.PushEvalStack(new ArrayObjectData(arrayTypeDecl.Name, dims));
          env.InstructionPointer++;
          return;

        case InstructionCode.Box:
          obj = env.PopEvalStack();
          // The popped value is cast to a value-type wrapper and packed into a new boxed object
          // labelled with the declaration's name.
          BoxedObjectData boxed = new BoxedObjectData(TypeDeclaration.Name, (ValueTypeObjectData)obj);
          env.PushEvalStack(boxed);
          env.InstructionPointer++;
          return;

        case InstructionCode.Unbox:
          obj = env.PopEvalStack();
          if (obj is NullObjectData) {
            throw new InterpretationException(InterpretationExceptionCode.NullReference);
          }
          if (!(obj is ReferenceTypeObjectData)) {
            throw new BadlyAssembledException();
          }
          // Unboxing requires a boxed value of the exact type, compared by reference identity, not
          // a derived or compatible type.
          if (!(obj is BoxedObjectData) || ((BoxedObjectData)obj).TypeDeclaration != TypeDeclaration) {
            throw new InterpretationException(InterpretationExceptionCode.InvalidCastOperation, ((ReferenceTypeObjectData)obj).TypeDeclaration, TypeDeclaration);
          } else {
            // The box is replaced on the stack by the value it wraps.
            obj = ((BoxedObjectData)obj).InnerValue;
            env.PushEvalStack(obj);
          }
          env.InstructionPointer++;
          return;

        default:
          throw new BadlyAssembledException();
      }
    }

    public override string ToString() {
      return base.ToString() + " " + TypeDeclaration.ToString();
    }

		#endregion
        
  }
}
