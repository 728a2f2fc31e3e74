/*
 * Runs a custom instruction by calling a public static method on the type of the current
 * compiler's library object. The method chosen is the one whose
 * CustomInstructionInterpretationAttribute name matches the stored name. It is found by reflection
 * on first use and the delegate is cached, so later runs skip the search.
 */
using System;
using System.Reflection;


namespace MiniCSharpInterpreter
{
    [Serializable]
    class InstructionWithDelegate : Instruction
    {
        #region Fields
        string name;
        CustomInstructionInterpretationHandler interpretInstuction;
        
        #endregion

        #region Constructors
        /// <summary>
        /// Only the name is stored here; the method lookup waits until the instruction first runs.
        /// </summary>
        public InstructionWithDelegate(InstructionCode code, string delegateNameAttributte) : base(code)
        {
            this.name = delegateNameAttributte;
        }

        #endregion
        #region CustomInstructionInterpretationHandler

        [Serializable]
        delegate void CustomInstructionInterpretationHandler(InterpretationEnvironment env);

        CustomInstructionInterpretationHandler InterpretInstruction
        {
            get
            {
                // If no method matches, the field stays null and the search repeats on every
                // access.
                if (interpretInstuction == null)
                {
                    // MiniCSharpCompiler.CurrentCompiler is read at lookup time, so a compiler
                    // with its library object must be current when the instruction first runs.
                    Type type = MiniCSharpCompiler.CurrentCompiler.LibraryObject.GetType();
                    MethodInfo[] methods = type.GetMethods( BindingFlags.Static|BindingFlags.Public);
                    foreach(MethodInfo mi in methods)
                    {
                        object[] atributes = mi.GetCustomAttributes(true);
                        foreach(Attribute a in atributes)
                        {
                            if(a is CustomInstructionInterpretationAttribute && ((CustomInstructionInterpretationAttribute)a).Name == this.name)
                            {
                                // Delegate.CreateDelegate throws if the matched method cannot bind
                                // to a void handler taking an InterpretationEnvironment.
                                this.interpretInstuction = (CustomInstructionInterpretationHandler)Delegate.CreateDelegate(typeof(CustomInstructionInterpretationHandler), mi);
                                return this.interpretInstuction;
                            }
                        }
                    }
                }
                return this.interpretInstuction;
            }
        }

        #endregion
        public override void Interpret(InterpretationEnvironment env)
        {
            switch (InstructionCode)
            {
                case InstructionCode.Custom:
                    // The handler runs before the pointer advances, so it sees the pointer still
                    // on this instruction.
                    InterpretInstruction(env);
                    env.InstructionPointer++;
                    break;
                // Only the Custom code is valid for this instruction type.
                default: throw new BadlyAssembledException();
            }
        }
    }
}
