/*
 * Carries out object creation and method calls by building a frame on the activation stack and
 * jumping to the start of the callee's code. Each path saves the caller's base pointer,
 * instruction pointer and function member. It then moves the arguments over from the evaluation
 * stack and adds the receiver when there is one. Finally it sets the base pointer to the
 * activation stack count, reserves null slots for locals and sets the instruction pointer to 0.
 * NewObject builds the new object as the receiver and also leaves it on the evaluation stack.
 * CallVirtual picks the body to run from the receiver type's virtual member table.
 */
using System;


namespace MiniCSharpInterpreter
{
    [Serializable]
    class InstructionWithFunctionMember : Instruction
    {
        FunctionMemberNode functionMember;


        public InstructionWithFunctionMember(InstructionCode code, FunctionMemberNode function) : base(code)
        {
            this.functionMember = function;
        }

        public FunctionMemberNode FunctionMember
        {
            get { return this.functionMember; }
        }

        public override void Interpret(InterpretationEnvironment env)
        {
            ObjectData obj = null;
            switch (InstructionCode)
            {
                case InstructionCode.NewObject:
                    if (functionMember.DeclarationType != DeclarationType.Constructor)
                        throw new BadlyAssembledException();

                    // The type's static fields are initialised before the instance is built, as a
                    // static Call also does.
                    env.InitStaticFields(functionMember.TypeDeclaration.Name);

                    // create new object (evaluation stack is empty)
                    obj = new ClassObjectData(functionMember.TypeDeclaration.Name);

                    // create constructor frame in activation stack
                    env.PushActivationStack(env.BasePointer);
                    env.PushActivationStack(env.InstructionPointer);
                    env.PushActivationStack(env.ActualFunctionMember);
                    // Arguments lie on the evaluation stack with the last one on top, so popping
                    // from the last index down reverses them. For example, f(a, b) pops b then a
                    // and pushes b then a onto the activation stack.
                    for (int i = FunctionMember.FormalParameters.Count - 1; i >= 0; i--)
                    {
                        ObjectData o = env.PopEvalStack();
                        // An array element pointer is accepted only when the parameter's type
                        // derives from or equals the array's element type; otherwise
                        // ArrayTypeMismatch is thrown.
                        if (o is ElementPointerData && !FunctionMember.FormalParameters[i].Type.TypeDeclaration.DerivesFromOrEqualsTo(((ArrayDeclarationNode)((ElementPointerData)o).Array.TypeDeclaration).ElementType.TypeDeclaration))
                        {
                            throw new InterpretationException(InterpretationExceptionCode.ArrayTypeMismatch);
                        }
                        env.PushActivationStack(o);
                    }
                    // The new object is pushed after the arguments, so it sits directly below the
                    // base pointer set next.
                    env.PushActivationStack(obj);

                    // The base pointer marks the count after saved state, arguments and receiver,
                    // so the local slots start at it.
                    env.BasePointer = env.ActivationStackCount;
                    env.ActualFunctionMember = FunctionMember;
                    for (int i = 0; i < functionMember.LocalVariablesCount; i++)
                        env.PushActivationStack(null);

                    // The pointer is not advanced as other instructions do. It jumps to the
                    // callee's first instruction, and the value saved in the frame is this
                    // instruction's own position.
                    env.InstructionPointer = 0;
                    // frame for constructor created

                    // the object is stored on the evaluation stack,
                    // so that new instructions can be executed
                    env.PushEvalStack(obj);
                    break;

                case InstructionCode.Call:
                    // create function frame in activation stack
                    env.PushActivationStack(env.BasePointer);
                    env.PushActivationStack(env.InstructionPointer);
                    env.PushActivationStack(env.ActualFunctionMember);
                    for (int i = FunctionMember.FormalParameters.Count - 1; i >= 0; i--)
                    {
                        ObjectData o = env.PopEvalStack();
                        if (o is ElementPointerData && !FunctionMember.FormalParameters[i].Type.TypeDeclaration.DerivesFromOrEqualsTo(((ArrayDeclarationNode)((ElementPointerData)o).Array.TypeDeclaration).ElementType.TypeDeclaration))
                        {
                            throw new InterpretationException(InterpretationExceptionCode.ArrayTypeMismatch);
                        }
                        env.PushActivationStack(o);
                    }
                    // Instance methods take the receiver from below the arguments on the
                    // evaluation stack and reject a null one. Static methods have no receiver;
                    // their type's static fields are initialised instead.
                    if (!FunctionMember.OtherModifiers.Contains(TypeMemberModifier.Static))
                    {
                        obj = env.PopEvalStack();
                        if (obj is NullObjectData) throw new InterpretationException(InterpretationExceptionCode.NullReference);
                        env.PushActivationStack(obj);
                    }
                    else
                    {
                        env.InitStaticFields(functionMember.TypeDeclaration.Name);
                    }
                    // frame for method created

                    env.BasePointer = env.ActivationStackCount;
                    env.ActualFunctionMember = FunctionMember;
                    // The frame reserves one null slot per local of the called member.
                    for (int i = 0; i < functionMember.LocalVariablesCount; i++)
                        env.PushActivationStack(null);

                    env.InstructionPointer = 0;
                    break;

                case InstructionCode.CallVirtual:
                    // CallVirtual needs a member that carries a virtual table index.
                    if (!(FunctionMember is VirtualFunctionMemberNode)) throw new BadlyAssembledException();

                    // create function frame in activation stack
                    env.PushActivationStack(env.BasePointer);
                    env.PushActivationStack(env.InstructionPointer);
                    env.PushActivationStack(env.ActualFunctionMember);
                    for (int i = FunctionMember.FormalParameters.Count - 1; i >= 0; i--)
                    {
                        ObjectData o = env.PopEvalStack();
                        if (o is ElementPointerData && !FunctionMember.FormalParameters[i].Type.TypeDeclaration.DerivesFromOrEqualsTo(((ArrayDeclarationNode)((ElementPointerData)o).Array.TypeDeclaration).ElementType.TypeDeclaration))
                        {
                            throw new InterpretationException(InterpretationExceptionCode.ArrayTypeMismatch);
                        }
                        env.PushActivationStack(o);
                    }
                    // A virtual call always has a receiver, and its runtime type decides which
                    // body runs.
                    obj = env.PopEvalStack();
                    if (obj is NullObjectData) throw new InterpretationException(InterpretationExceptionCode.NullReference);
                    env.PushActivationStack(obj);
                    // frame for method created

                    env.BasePointer = env.ActivationStackCount;
                    // The static member supplies only the slot index. For example, index 2 reads
                    // slot 2 of the receiver type's table, which may hold an override, and that
                    // member's locals count sizes the frame.
                    FunctionMemberNode dynamicFunctionMember = ((ReferenceTypeObjectData)obj).TypeDeclaration.VirtualFunctionMemberTable[((VirtualFunctionMemberNode)FunctionMember).VirtualMemberTableIndex];
                    env.ActualFunctionMember = dynamicFunctionMember;
                    for (int i = 0; i < dynamicFunctionMember.LocalVariablesCount; i++)
                        env.PushActivationStack(null);

                    env.InstructionPointer = 0;
                    break;

                // Any other code is rejected as badly assembled.
                default: throw new BadlyAssembledException();
            }
        }

        public override string ToString()
        {
            return base.ToString() + " " + this.functionMember.ToString();
        }
    }
}
