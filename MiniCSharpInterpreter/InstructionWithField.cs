/*
 * Loads, stores or takes the address of a static field. The field is found by its declaring type's
 * name and its index in the static-field array that env.GetStaticFields returns for that type. The
 * address form pushes a FieldPointerData over that array and index instead of the value.
 */
using System;


namespace MiniCSharpInterpreter
{
    [Serializable]
    class InstructionWithField : Instruction
    {
        FieldDeclarationNode field;

        public InstructionWithField(InstructionCode code, FieldDeclarationNode field) : base(code)
        {
            this.field = field;
        }

        public FieldDeclarationNode Field
        {
            get { return this.field; }
            // The setter lets the target field be replaced after construction.
            set { this.field = value; }
        }

        public override void Interpret(InterpretationEnvironment env)
        {
            ObjectData[] o;
            switch (InstructionCode)
            {
                case InstructionCode.LoadStaticField:
                    o = env.GetStaticFields(field.TypeDeclaration.Name);
                    env.PushEvalStack(o[field.Index]);
                    env.InstructionPointer++;
                    break;

                case InstructionCode.LoadStaticFieldAddress:
                    o = env.GetStaticFields(field.TypeDeclaration.Name);
                    // The pointer wraps the type's array and the slot index rather than the
                    // current value.
                    env.PushEvalStack(new FieldPointerData(o, field.Index));
                    env.InstructionPointer++;
                    break;

                case InstructionCode.StoreStaticField:
                    o = env.GetStaticFields(field.TypeDeclaration.Name);
                    // A store pops the value from the evaluation stack and overwrites the slot,
                    // pushing nothing.
                    o[field.Index] = env.PopEvalStack();
                    env.InstructionPointer++;
                    break;

                // Any other code is rejected as badly assembled.
                default: throw new BadlyAssembledException();
            }
        }

        public override string ToString()
        {
            return base.ToString() + " " + this.field.ToString();
        }
    }
}
