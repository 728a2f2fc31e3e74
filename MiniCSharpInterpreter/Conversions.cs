/*
 * Decides which conversions are allowed between types and constant expressions, folds constant
 * conversions at compile time, and emits run-time instructions for conversions. Each explicit
 * check first calls the matching implicit check, so an implicit conversion also passes as explicit
 * and keeps its more specific ConversionType. The expression overloads add rules that depend on
 * the expression itself, such as the null literal and small int constants, and then defer to the
 * type-only overloads. Types are compared by reference, and predefined types are recognized by
 * their Name string.
 */
using System;
using System.Text;

namespace MiniCSharpInterpreter
{
    internal static class Conversions
    {
        /// <summary>
        /// The null literal converts only to a non-null reference type, as Reference. For any other
        /// expression, the static type is tried first, and the value-based rules apply only if that
        /// fails. Example: constant 200 of type int to byte fails by type, then passes the range
        /// check as ConstantExpression. Constant 300 gives NotPossible.
        /// </summary>
        public static ConversionType CanImplicitlyConvert(ExpressionNode fromExpression, TypeDeclarationNode toType)
        {
            if (fromExpression is NullLiteralNode)
            {
                if (toType == null || toType.IsReferenceType == false)
                    return ConversionType.NotPossible;
                else
                    return ConversionType.Reference;
            }

            ConversionType result = CanImplicitlyConvert(fromExpression.Type.TypeDeclaration, toType);

            if (result != ConversionType.NotPossible)
                return result;

            // Only constants whose folded value is an IntLiteralNode qualify. Long or char
            // constants get none of the narrowing rules below.
            IntLiteralNode intLiteral = fromExpression.ConstantValue as IntLiteralNode;

            // Only the literal value 0 converts implicitly to an enum; a constant 1 falls through
            // to the name switch and ends as NotPossible.
            if (intLiteral != null && intLiteral.Value == 0 && toType is EnumDeclarationNode)
                return ConversionType.Enumeration;

            // Only byte and short targets get a range check here. Any other target, char for
            // example, ends at NotPossible.
            if (intLiteral != null)
                switch (toType.Name)
                {
                    case "byte":
                        if (intLiteral.Value < byte.MinValue ||
                            intLiteral.Value > byte.MaxValue)
                            return ConversionType.NotPossible;
                        else
                            return ConversionType.ConstantExpression;
                    case "short":
                        if (intLiteral.Value < short.MinValue ||
                            intLiteral.Value > short.MaxValue)
                            return ConversionType.NotPossible;
                        else
                            return ConversionType.ConstantExpression;
                }

            return ConversionType.NotPossible;
        }

        /// <summary>
        /// Tests run in this order: identity, inheritance, array covariance, then the numeric
        /// widening table. The first match decides the ConversionType.
        /// </summary>
        public static ConversionType CanImplicitlyConvert(TypeDeclarationNode from, TypeDeclarationNode to)
        {
            if (from == to)
                return ConversionType.Identity;

            // An upcast counts as Boxing when a value type goes to a reference base, such as int
            // to object. Otherwise it is Reference.
            if (from.DerivesFrom(to))
                if (from.IsValueType && to.IsReferenceType)
                    return ConversionType.Boxing;
                else
                    return ConversionType.Reference;

            ArrayDeclarationNode fromArray = from as ArrayDeclarationNode, toArray = to as ArrayDeclarationNode;

            // Arrays convert when their ranks match, both element types are reference types, and
            // the elements convert implicitly (checked recursively). So string[] to object[] is
            // Reference, but int[] to object[] fails because int is not a reference type.
            if (fromArray != null && toArray != null && fromArray.Rank == toArray.Rank
                && fromArray.ElementType.TypeDeclaration.IsReferenceType && toArray.ElementType.TypeDeclaration.IsReferenceType
                && CanImplicitlyConvert(fromArray.ElementType.TypeDeclaration, toArray.ElementType.TypeDeclaration) != ConversionType.NotPossible)
                return ConversionType.Reference;

            // The widening table has no entries for double or decimal sources. No source lists
            // char as a target, so nothing converts implicitly to char.
            switch (from.Name)
            {
                case "byte":
                    switch (to.Name)
                    {
                        case "short":
                        case "int":
                        case "long":
                        case "float":
                        case "double":
                        case "decimal":
                            return ConversionType.Numeric;
                    }
                    break;
                case "short":
                    switch (to.Name)
                    {
                        case "int":
                        case "long":
                        case "float":
                        case "double":
                        case "decimal":
                            return ConversionType.Numeric;
                    }
                    break;
                case "int":
                    switch (to.Name)
                    {
                        case "long":
                        case "float":
                        case "double":
                        case "decimal":
                            return ConversionType.Numeric;
                    }
                    break;
                case "long":
                    switch (to.Name)
                    {
                        case "float":
                        case "double":
                        case "decimal":
                            return ConversionType.Numeric;
                    }
                    break;
                case "char":
                    switch (to.Name)
                    {
                        case "int":
                        case "long":
                        case "float":
                        case "double":
                        case "decimal":
                            return ConversionType.Numeric;
                    }
                    break;
                case "float":
                    if (to.Name == "double")
                        return ConversionType.Numeric;
                    break;
            }

            return ConversionType.NotPossible;
        }

        /// <summary>
        /// The check is by name, so an enum type or bool returns false.
        /// </summary>
        public static bool IsNumericType(TypeDeclarationNode type)
        {
            switch (type.Name)
            {
                case "char":
                case "byte":
                case "short":
                case "int":
                case "long":
                case "float":
                case "double":
                case "decimal":
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// The implicit check runs first so value-based cases keep their kind; for example,
        /// constant 200 to byte stays ConstantExpression. Only then is the expression's static type
        /// tried with the type-level explicit rules.
        /// </summary>
        public static ConversionType CanExplicitlyConvert(ExpressionNode fromExpression, TypeDeclarationNode toType)
        {
            ConversionType result = CanImplicitlyConvert(fromExpression, toType);
            if (result != ConversionType.NotPossible)
                    return result;

            return CanExplicitlyConvert(fromExpression.Type.TypeDeclaration, toType);
        }

        /// <summary>
        /// Tried after the implicit rules: downcasts and unboxing, numeric narrowing, enum
        /// conversions, then array element conversions.
        /// </summary>
        public static ConversionType CanExplicitlyConvert(TypeDeclarationNode from, TypeDeclarationNode to)
        {
            ConversionType result = CanImplicitlyConvert(from, to);
            if (result != ConversionType.NotPossible)
                    return result;

            // This is the reverse of the upcast test: the target derives from the source. Object
            // to int yields Unboxing, and a base class to a derived class yields Reference. The
            // equal case has already returned Identity above.
            if (to.DerivesFromOrEqualsTo(from))
                if (to.IsValueType && from.IsReferenceType)
                    return ConversionType.Unboxing;
                else
                    return ConversionType.Reference;

            // This table holds exactly the numeric pairs missing from the widening table. Together
            // the two tables let every pair of distinct numeric types convert explicitly, for
            // example long to int or double to float.
            switch (from.Name)
            {
                case "byte":
                    switch (to.Name)
                    {
                        case "char":
                            return ConversionType.Numeric;
                    }
                    break;
                case "short":
                    switch (to.Name)
                    {
                        case "byte":
                        case "char":
                            return ConversionType.Numeric;
                    }
                    break;
                case "int":
                    switch (to.Name)
                    {
                        case "short":
                        case "byte":
                        case "char":
                            return ConversionType.Numeric;
                    }
                    break;
                case "long":
                    switch (to.Name)
                    {
                        case "int":
                        case "short":
                        case "byte":
                        case "char":
                            return ConversionType.Numeric;
                    }
                    break;
                case "char":
                    switch (to.Name)
                    {
                        case "short":
                        case "byte":
                            return ConversionType.Numeric;
                    }
                    break;
                case "float":
                    switch (to.Name)
                    {
                        case "decimal":
                        case "int":
                        case "long":
                        case "short":
                        case "byte":
                        case "char":
                            return ConversionType.Numeric;
                    }
                    break;
                case "double":
                    switch (to.Name)
                    {
                        case "float":
                        case "decimal":
                        case "int":
                        case "long":
                        case "short":
                        case "byte":
                        case "char":
                            return ConversionType.Numeric;
                    }
                    break;
                case "decimal":
                    switch (to.Name)
                    {
                        case "float":
                        case "double":
                        case "int":
                        case "long":
                        case "short":
                        case "byte":
                        case "char":
                            return ConversionType.Numeric;
                    }
                    break;
            }

            // An enum converts explicitly to any other enum and to or from any of the eight
            // numeric names, all as Enumeration.
            if (to is EnumDeclarationNode)
            {
                if (from is EnumDeclarationNode)
                    return ConversionType.Enumeration;

                switch (from.Name)
                {
                    case "byte":
                    case "short":
                    case "int":
                    case "long":
                    case "char":
                    case "float":
                    case "double":
                    case "decimal":
                        return ConversionType.Enumeration;
                }
            }

            if (from is EnumDeclarationNode)
            {
                switch (to.Name)
                {
                    case "byte":
                    case "short":
                    case "int":
                    case "long":
                    case "char":
                    case "float":
                    case "double":
                    case "decimal":
                        return ConversionType.Enumeration;
                }
            }

            ArrayDeclarationNode fromArray = from as ArrayDeclarationNode, toArray = to as ArrayDeclarationNode;

            // Unlike the implicit array rule, the elements here need only an explicit conversion.
            // So object[] to string[] is accepted as Reference, because object to string is a
            // downcast.
            if (fromArray != null && toArray != null && fromArray.Rank == toArray.Rank
                && fromArray.ElementType.TypeDeclaration.IsReferenceType && toArray.ElementType.TypeDeclaration.IsReferenceType
                && CanExplicitlyConvert(fromArray.ElementType.TypeDeclaration, toArray.ElementType.TypeDeclaration) != ConversionType.NotPossible)
                return ConversionType.Reference;
 

            return ConversionType.NotPossible;
        }

        /// <summary>
        /// Folds a constant into a literal of the target type. A same-type request returns the
        /// original node. Checked casts throw OverflowException when the value does not fit; for
        /// example, int 300 to byte throws. Floating-point sources truncate toward zero: 3.7 to int
        /// gives 3. Source and target pairs not listed here, such as a byte or short source, leave
        /// result null, and the original node comes back unchanged.
        /// </summary>
        public static LiteralNode CompileTimeConversion(LiteralNode param, TypeDeclarationNode to)
        {
            TypeDeclarationNode from = param.Type.TypeDeclaration;

            if (from == to)
                return param;

            LiteralNode result = null;

            switch (from.Name)
            {
                case "int":
                    switch (to.Name)
                    {
                        case "byte":
                            result = new ByteConstantNode(checked((byte)((IntLiteralNode)param).Value));
                            break;
                        case "short":
                            result = new ShortConstantNode(checked((short)((IntLiteralNode)param).Value));
                            break;
                        case "long":
                            result = new LongLiteralNode(((IntLiteralNode)param).Value);
                            break;
                        case "float":
                            result = new FloatLiteralNode(((IntLiteralNode)param).Value);
                            break;
                        case "double":
                            result = new DoubleLiteralNode(((IntLiteralNode)param).Value);
                            break;
                        case "decimal":
                            result = new DecimalLiteralNode(((IntLiteralNode)param).Value);
                            break;
                        case "char":
                            // This cast is checked, so a negative int such as -1 throws
                            // OverflowException instead of producing a character.
                            result = new CharLiteralNode(checked((char)((IntLiteralNode)param).Value));
                            break;
                    }
                    break;
                case "long":
                    switch (to.Name)
                    {
                        case "float":
                            result = new FloatLiteralNode(((LongLiteralNode)param).Value);
                            break;
                        case "double":
                            result = new DoubleLiteralNode(((LongLiteralNode)param).Value);
                            break;
                        case "decimal":
                            result = new DecimalLiteralNode(((LongLiteralNode)param).Value);
                            break;
                        case "int":
                            result = new IntLiteralNode(checked((int)((LongLiteralNode)param).Value));
                            break;
                        case "byte":
                            result = new ByteConstantNode(checked((byte)((LongLiteralNode)param).Value));
                            break;
                        case "short":
                            result = new ShortConstantNode(checked((short)((LongLiteralNode)param).Value));
                            break;
                        case "char":
                            result = new CharLiteralNode(checked((char)((LongLiteralNode)param).Value));
                            break;
                    }
                    break;
                case "char":
                    switch (to.Name)
                    {
                        case "int":
                            result = new IntLiteralNode(((CharLiteralNode)param).Value);
                            break;
                        case "byte":
                            result = new ByteConstantNode(checked((byte)((CharLiteralNode)param).Value));
                            break;
                        case "short":
                            result = new ShortConstantNode(checked((short)((CharLiteralNode)param).Value));
                            break;
                        case "long":
                            result = new LongLiteralNode(((CharLiteralNode)param).Value);
                            break;
                        case "float":
                            result = new FloatLiteralNode(((CharLiteralNode)param).Value);
                            break;
                        case "double":
                            result = new DoubleLiteralNode(((CharLiteralNode)param).Value);
                            break;
                        case "decimal":
                            result = new DecimalLiteralNode(((CharLiteralNode)param).Value);
                            break;
                    }
                    break;
                case "float":
                    switch (to.Name)
                    {
                        case "double":
                            result = new DoubleLiteralNode(((FloatLiteralNode)param).Value);
                            break;
                        case "decimal":
                            result = new DecimalLiteralNode((decimal)((FloatLiteralNode)param).Value);
                            break;
                        case "int":
                            // A floating-point value is truncated before the range check, so 2.9f
                            // becomes 2 and 1e10f throws OverflowException.
                            result = new IntLiteralNode(checked((int)((FloatLiteralNode)param).Value));
                            break;
                        case "byte":
                            result = new ByteConstantNode(checked((byte)((FloatLiteralNode)param).Value));
                            break;
                        case "short":
                            result = new ShortConstantNode(checked((short)((FloatLiteralNode)param).Value));
                            break;
                        case "long":
                            result = new LongLiteralNode(checked((long)((FloatLiteralNode)param).Value));
                            break;
                        case "char":
                            result = new CharLiteralNode(checked((char)((FloatLiteralNode)param).Value));
                            break;
                    }
                    break;
                case "double":
                    switch (to.Name)
                    {
                        case "float":
                            result = new FloatLiteralNode((float)((DoubleLiteralNode)param).Value);
                            break;
                        case "decimal":
                            result = new DecimalLiteralNode((decimal)((DoubleLiteralNode)param).Value);
                            break;
                        case "int":
                            result = new IntLiteralNode(checked((int)((DoubleLiteralNode)param).Value));
                            break;
                        case "byte":
                            result = new ByteConstantNode(checked((byte)((DoubleLiteralNode)param).Value));
                            break;
                        case "short":
                            result = new ShortConstantNode(checked((short)((DoubleLiteralNode)param).Value));
                            break;
                        case "long":
                            result = new LongLiteralNode(checked((long)((DoubleLiteralNode)param).Value));
                            break;
                        case "char":
                            result = new CharLiteralNode(checked((char)((DoubleLiteralNode)param).Value));
                            break;
                    }
                    break;
                case "decimal":
                    switch (to.Name)
                    {
                        case "float":
                            result = new FloatLiteralNode((float)((DecimalLiteralNode)param).Value);
                            break;
                        case "double":
                            result = new DoubleLiteralNode((double)((DecimalLiteralNode)param).Value);
                            break;
                        case "int":
                            // C# explicit casts from decimal to an integral type throw
                            // OverflowException when the value is out of range, even without
                            // checked; 2.9m becomes 2.
                            result = new IntLiteralNode((int)((DecimalLiteralNode)param).Value);
                            break;
                        case "byte":
                            result = new ByteConstantNode((byte)((DecimalLiteralNode)param).Value);
                            break;
                        case "short":
                            result = new ShortConstantNode((short)((DecimalLiteralNode)param).Value);
                            break;
                        case "long":
                            result = new LongLiteralNode((long)((DecimalLiteralNode)param).Value);
                            break;
                        case "char":
                            result = new CharLiteralNode((char)((DecimalLiteralNode)param).Value);
                            break;
                    }
                    break;
            }

            // Only a newly built literal is analyzed, with a null member and a null declaration
            // space; the unchanged original is returned without that call.
            if (result != null)
                result.AnalyzeExecutableCode(null, null);
            else
                result = param;

            return result;
        }

        /// <summary>
        /// Only the static type drives code generation; whether the value was a constant makes no
        /// difference to the instructions emitted.
        /// </summary>
        public static void GenerateInstructions(ExpressionNode from, TypeDeclarationNode to, InstructionSequence instructions)
        {
            GenerateInstructions(from.Type.TypeDeclaration, to, instructions);
        }

        /// <summary>
        /// Emits the run-time code for a conversion; an identity conversion emits nothing.
        /// </summary>
        public static void GenerateInstructions(TypeDeclarationNode from, TypeDeclarationNode to, InstructionSequence instructions)
        {
            if (from == to)
                return;

            // An upcast emits code only for boxing; a reference upcast keeps the same reference
            // and adds no instruction.
            if (from.DerivesFrom(to))
            {
                if (from.IsValueType && to.IsReferenceType)
                    instructions.Add(InstructionCode.Box, from);
                return;
            }

            // A downcast unboxes a reference into a value type. Otherwise it emits CastClass so
            // the target type is checked at run time.
            if (to.DerivesFromOrEqualsTo(from))
            {
                if (to.IsValueType && from.IsReferenceType)
                    instructions.Add(InstructionCode.Unbox, to);
                else
                    instructions.Add(InstructionCode.CastClass, to);
                return;
            }

            ArrayDeclarationNode fromArray = from as ArrayDeclarationNode, toArray = to as ArrayDeclarationNode;

            // Covariant array conversions keep the same reference and emit nothing; array
            // downcasts are checked at run time with CastClass.
            if (fromArray != null && toArray != null && fromArray.Rank == toArray.Rank
                && fromArray.ElementType.TypeDeclaration.IsReferenceType && toArray.ElementType.TypeDeclaration.IsReferenceType)
            {
                if (CanImplicitlyConvert(fromArray.ElementType.TypeDeclaration, toArray.ElementType.TypeDeclaration) == ConversionType.NotPossible)
                    instructions.Add(InstructionCode.CastClass, to);
                return;
            }

            // Enums are handled as int from here on. Example: enum to long becomes int to long and
            // emits Convert Int64. Enum to int still emits Convert Int32, because the
            // reference-equality test above has already run.
            if (to is EnumDeclarationNode)
                to = MiniCSharpCompiler.CurrentCompiler.TypeTable.GetType("int");

            if (from is EnumDeclarationNode)
                from = MiniCSharpCompiler.CurrentCompiler.TypeTable.GetType("int");

            // The target alone picks the Convert data type, and char shares Int16 with short. A
            // non-numeric source emits nothing. A target name missing from this switch, such as
            // bool, throws BadlyAssembledException.
            switch (to.Name)
            {
                case "byte":
                    if (IsNumericType(from))
                        instructions.Add(InstructionCode.Convert, ObjectDataType.Int8);
                    break;
                case "short":
                case "char":
                    if (IsNumericType(from))
                        instructions.Add(InstructionCode.Convert, ObjectDataType.Int16);
                    break;
                case "int":
                    if (IsNumericType(from))
                        instructions.Add(InstructionCode.Convert, ObjectDataType.Int32);
                    break;
                case "long":
                    if (IsNumericType(from))
                        instructions.Add(InstructionCode.Convert, ObjectDataType.Int64);
                    break;
                case "float":
                    if (IsNumericType(from))
                        instructions.Add(InstructionCode.Convert, ObjectDataType.Float32);
                    break;
                case "double":
                    if (IsNumericType(from))
                        instructions.Add(InstructionCode.Convert, ObjectDataType.Float64);
                    break;
                case "decimal":
                    if (IsNumericType(from))
                        instructions.Add(InstructionCode.Convert, ObjectDataType.Decimal);
                    break;
                default: throw new BadlyAssembledException();
            }
        }
    }
}
