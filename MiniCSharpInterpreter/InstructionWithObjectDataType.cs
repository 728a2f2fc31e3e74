/*
 * Implements the numeric conversion instruction. It holds a target ObjectDataType; when
 * interpreted, it pops one value from the evaluation stack, converts it, pushes the result and
 * advances the instruction pointer. Integral targets go through a single long intermediate, while
 * float and decimal targets apply System.Convert to the original value. Any instruction code other
 * than Convert is rejected at run time.
 */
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

        /// <summary>
        /// The setter lets the target type be replaced after construction, and later
        /// interpretations use the new type.
        /// </summary>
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
                // IConvertible. Integral targets take C#'s unchecked cast: floating values are
                // truncated (3.99 converts to 3) and integers wrap (300 to byte gives 44).
                case InstructionCode.Convert:
                    ObjectData o = env.PopEvalStack();
                    IConvertible value = (IConvertible)((ValueTypeObjectData)o).ValueAsObject;
                    // The long intermediate is computed only when the target compares at or below
                    // Int64 in the enum; otherwise it stays 0 and is not used. Float and double
                    // values are truncated by casting their double form, decimal by an explicit
                    // decimal cast, and other values go through ToInt64 with no format provider.
                    long whole = type > ObjectDataType.Int64 ? 0 : value is float || value is double ? (long)value.ToDouble(null) : value is decimal ? (long)(decimal)value : value.ToInt64(null);
                    ObjectData converted = null;
                    // A target type not listed leaves converted null, and that null is what gets
                    // pushed.
                    switch (type)
                    {
                        case ObjectDataType.Int8:
                            converted = new Int8ObjectData((byte)whole);
                            break;

                        case ObjectDataType.Int16:
                            converted = new Int16ObjectData((short)whole);
                            break;

                        case ObjectDataType.Int32:
                            converted = new Int32ObjectData((int)whole);
                            break;

                        case ObjectDataType.Int64:
                            converted = new Int64ObjectData(whole);
                            break;

                        case ObjectDataType.Float32:
                            converted = new Float32ObjectData(Convert.ToSingle(value));
                            break;

                        case ObjectDataType.Float64:
                            converted = new Float64ObjectData(Convert.ToDouble(value));
                            break;

                        // Convert.ToDecimal raises OverflowException for floating values beyond
                        // decimal's range, and nothing here catches it.
                        case ObjectDataType.Decimal:
                            converted = new DecimalObjectData(Convert.ToDecimal(value));
                            break;
                    }

                    env.PushEvalStack(converted);
                    env.InstructionPointer++;
                    break;

                // Any other instruction code passed to the constructor fails only here, when the
                // instruction runs.
                default: throw new BadlyAssembledException();
            }
        }

        public override string ToString()
        {
            return base.ToString() + " " + this.type.ToString();
        }
    }
}
