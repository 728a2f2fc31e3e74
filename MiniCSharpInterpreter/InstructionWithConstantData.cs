/*
 * Pushes one constant operand onto the evaluation stack. Each constructor wraps a primitive, a
 * string or null in its object-data form and picks the load code, and Interpret later pushes that
 * operand and advances the instruction pointer. String constants are shared per environment. The
 * first LoadString for a given text builds a "string" class object holding the wrapped text and
 * caches it in env.StringObjects. Later loads of the same text push that same cached object.
 */
using System;

namespace MiniCSharpInterpreter
{
    /// <summary>
    /// Represents a load instruction with a constant data as operand. 
    /// </summary>
    [Serializable]
    class InstructionWithConstantData : Instruction
    {
        #region Fields

        /// <summary>
        /// Fixed at construction. The string constructor is the only one here that sets LoadString,
        /// and it stores a StringObjectData, which the cast in Interpret relies on.
        /// </summary>
        ObjectData data;

        #endregion

        #region Constructors

        public InstructionWithConstantData(ValueTypeObjectData value)
            : base(InstructionCode.LoadConstant)
        {
            data = value;
        }

        public InstructionWithConstantData(byte value)
            : base(InstructionCode.LoadConstant)
        {
            data = new Int8ObjectData(value);
        }

        public InstructionWithConstantData(short value)
            : base(InstructionCode.LoadConstant)
        {
            data = new Int16ObjectData(value);
        }

        public InstructionWithConstantData(int value)
            : base(InstructionCode.LoadConstant)
        {
            data = new Int32ObjectData(value);
        }

        public InstructionWithConstantData(long value)
            : base(InstructionCode.LoadConstant)
        {
            data = new Int64ObjectData(value);
        }

        public InstructionWithConstantData(float value)
            : base(InstructionCode.LoadConstant)
        {
            data = new Float32ObjectData(value);
        }

        public InstructionWithConstantData(double value)
            : base(InstructionCode.LoadConstant)
        {
            data = new Float64ObjectData(value);
        }

        public InstructionWithConstantData(decimal value)
            : base(InstructionCode.LoadConstant)
        {
            data = new DecimalObjectData(value);
        }

        public InstructionWithConstantData(string value)
            : base(InstructionCode.LoadString)
        {
            data = new StringObjectData(value);
        }

        /// <summary>
        /// The parameterless form loads null and stores the shared NullObjectData.NullObject
        /// reference instead of a new object.
        /// </summary>
        public InstructionWithConstantData()
            : base(InstructionCode.LoadNull)
        {
            data = NullObjectData.NullObject;
        }
        #endregion

        public override void Interpret(InterpretationEnvironment env)
        {
            switch (InstructionCode)
            {
                case InstructionCode.LoadString:
                    string text = ((StringObjectData)data).Value;
                    // Reusing the cached object means two loads of equal text push the same
                    // reference.
                    if (env.StringObjects.ContainsKey(text))
                        env.PushEvalStack((ObjectData)env.StringObjects[text]);
                    else
                    {
                        ClassObjectData s = new ClassObjectData("string");
                        // Slot 0 of the string object's fields holds the wrapped text.
                        s.Fields[0] = data;
                        env.StringObjects.Add(text, s);
                        env.PushEvalStack(s);
                    }
                    env.InstructionPointer++;
                    break;

                // LoadConstant and LoadNull push the stored operand itself.
                default:
                    env.PushEvalStack(data);
                    env.InstructionPointer++;
                    break;
            }
        }

        public override string ToString()
        {
            return base.ToString() + " " + this.data.ToString();
        }

    }
}
