using System;


namespace MiniCSharpInterpreter
{
    [Serializable]
    class InstructionWithObjectDataType : Instruction
    {
        ObjectDataType type;

        public InstructionWithObjectDataType(InstructionCode code, ObjectDataType type)
            : base(code)
        {
            this.type = type;
        }

        public ObjectDataType ObjectDataType
        {
            get { return this.type; }
            set { this.type = value; }
        }

        public override void Interpret(InterpretationEnvironment env)
        {
            switch (InstructionCode)
            {
                // The popped value must be a value-type object whose boxed value implements
                // IConvertible. Out-of-range values throw OverflowException from Convert, and
                // floating values are rounded to the nearest integer, with halves going to even:
                // 2.5 converts to 2 and 3.5 converts to 4.
                case InstructionCode.Convert:
                    ObjectData o = env.PopEvalStack();
                    IConvertible value = (IConvertible)((ValueTypeObjectData)o).ValueAsObject;
                    ObjectData converted = null;
                    // A target type not listed leaves converted null, and that null is what gets
                    // pushed.
                    switch (type)
                    {
                        // Int8 maps to Convert.ToByte, which is unsigned, so -1 overflows while
                        // 200 succeeds.
                        case ObjectDataType.Int8:
                            converted = new Int8ObjectData(Convert.ToByte(value));
                            break;

                        case ObjectDataType.Int16:
                            converted = new Int16ObjectData(Convert.ToInt16(value));
                            break;

                        case ObjectDataType.Int32:
                            converted = new Int32ObjectData(Convert.ToInt32(value));
                            break;

                        case ObjectDataType.Int64:
                            converted = new Int64ObjectData(Convert.ToInt64(value));
                            break;

                        case ObjectDataType.Float32:
                            converted = new Float32ObjectData(Convert.ToSingle(value));
                            break;

                        case ObjectDataType.Float64:
                            converted = new Float64ObjectData(Convert.ToDouble(value));
                            break;

                        case ObjectDataType.Decimal:
                            converted = new DecimalObjectData(Convert.ToDecimal(value));
                            break;
                    }

                    env.PushEvalStack(converted);
                    env.InstructionPointer++;
                    break;

                default: throw new BadlyAssembledException();
            }
        }

        public override string ToString()
        {
            return base.ToString() + " " + this.type.ToString();
        }
    }
}
