/*
 * Keeps the compiler's table of built-in unary and binary operators, keyed by operator kind and by
 * type names held as strings. Each entry pairs a folding function, which computes a result from
 * literal operands, with a routine that appends the matching instructions to an instruction
 * sequence. Both lists are built on first lookup and grown with entries for each enum passed to
 * AddOperatorsForEnum. Clear drops both lists, and the next lookup rebuilds only the built-in
 * entries. The string concatenation and string equality generators look up methods through
 * MiniCSharpCompiler.CurrentCompiler, so a current compiler with a type table must exist when
 * those generators run.
 */
namespace MiniCSharpInterpreter
{
	using System;
	using System.Collections;
	using System.Collections.Generic;

	/// <summary>
	/// Every member is static, so the two operator lists are shared by all callers in the process.
	/// </summary>
	internal class PredefinedOperators
	{
		/// <summary>
		/// Null until InitBinaryOperators first runs, and null again after Clear. Enum entries are
		/// appended at the end, after the built-in entries.
		/// </summary>
		static List<BinaryOperator> binaryOperators;
		/// <summary>
		/// Follows the same lifecycle as binaryOperators: it is built lazily, extended per enum and
		/// dropped by Clear.
		/// </summary>
		static List<UnaryOperator> unaryOperators;

		/// <summary>
		/// Scans the whole table and keeps every entry whose kind equals op, in table order. For
		/// Plus it returns the eight built-in entries first (five numeric, then three string),
		/// followed by any enum entries. If nothing matches, the result is an empty array rather
		/// than null. Choosing among the returned overloads is left to the caller.
		/// </summary>
		public static BinaryOperator[] GetBinaryOperators(BinaryExpressionOperator op)
		{
			// Builds the table if needed. After a Clear the list is null, and the foreach below
			// would throw without this call.
			InitBinaryOperators();
			List<BinaryOperator> applicableOperators = new List<BinaryOperator>();
			foreach (BinaryOperator binOp in binaryOperators)
				if (binOp.OperatorType == op)
					applicableOperators.Add(binOp);

			// Each call returns a new array, but its elements are the same operator objects that
			// the shared list holds.
			return applicableOperators.ToArray();
		}

		/// <summary>
		/// Does the same filtered copy as GetBinaryOperators, but over the unary table.
		/// </summary>
		public static UnaryOperator[] GetUnaryOperators(UnaryExpressionOperator op)
		{
			// Ensures the list exists, in case no earlier call has built it or Clear has reset it.
			InitUnaryOperators();
			List<UnaryOperator> applicableOperators = new List<UnaryOperator>();
			foreach (UnaryOperator unOp in unaryOperators)
				if (unOp.OperatorType == op)
					applicableOperators.Add(unOp);
			
			return applicableOperators.ToArray();
		}

		/// <summary>
		/// Builds the unary table only while it is null. Calling it again keeps whatever
		/// AddOperatorsForEnum has appended. Plus and minus cover int, long, float, double and
		/// decimal. Logical negation covers bool only, and complement covers int and long.
		/// Increment and decrement also cover byte, short and char, but all of their entries carry
		/// null for both the folding and the generating delegate, so nothing in this class folds or
		/// emits ++ or --.
		/// </summary>
		public static void InitUnaryOperators()
		{
			// This guard makes the method idempotent. Without it, a second call would replace the
			// list and lose any enum entries already added.
			if (unaryOperators == null)
			{
				// The first type name is the result and the second is the operand. In every
				// built-in unary entry the two are the same type.
				unaryOperators = new List<UnaryOperator>
				{
					// unary plus
					new UnaryOperator(UnaryExpressionOperator.UnaryPlus, "int", "int", 
					                  UnaryPlus, GenerateInstructionsUnaryPlus), 
					new UnaryOperator(UnaryExpressionOperator.UnaryPlus, "long", "long", 
					                  UnaryPlus, GenerateInstructionsUnaryPlus), 
					new UnaryOperator(UnaryExpressionOperator.UnaryPlus, "float", "float", 
					                  UnaryPlus, GenerateInstructionsUnaryPlus), 
					new UnaryOperator(UnaryExpressionOperator.UnaryPlus, "double", "double", 
					                  UnaryPlus, GenerateInstructionsUnaryPlus), 
					new UnaryOperator(UnaryExpressionOperator.UnaryPlus, "decimal", "decimal", 
					                  UnaryPlus, GenerateInstructionsUnaryPlus), 

					// unary minus
					new UnaryOperator(UnaryExpressionOperator.UnaryMinus, "int", "int", 
					                  UnaryMinus, GenerateInstructionsUnaryMinus), 
					new UnaryOperator(UnaryExpressionOperator.UnaryMinus, "long", "long", 
					                  UnaryMinus, GenerateInstructionsUnaryMinus), 
					new UnaryOperator(UnaryExpressionOperator.UnaryMinus, "float", "float", 
					                  UnaryMinus, GenerateInstructionsUnaryMinus), 
					new UnaryOperator(UnaryExpressionOperator.UnaryMinus, "double", "double", 
					                  UnaryMinus, GenerateInstructionsUnaryMinus), 
					new UnaryOperator(UnaryExpressionOperator.UnaryMinus, "decimal", "decimal", 
					                  UnaryMinus, GenerateInstructionsUnaryMinus), 

					// logical negation
					new UnaryOperator(UnaryExpressionOperator.Not, "bool", "bool", 
					                  LogicalNegation, GenerateInstructionsLogicalNegation), 

					// bitwise complement
					new UnaryOperator(UnaryExpressionOperator.BitwiseComplement, "int", "int", 
					                  BitwiseComplement, GenerateInstructionsBitwiseComplement), 
					new UnaryOperator(UnaryExpressionOperator.BitwiseComplement, "long", "long", 
					                  BitwiseComplement, GenerateInstructionsBitwiseComplement), 

					// ++ 
					new UnaryOperator(UnaryExpressionOperator.Increment, "byte", "byte", null, null), 
					new UnaryOperator(UnaryExpressionOperator.Increment, "short", "short", null, null), 
					new UnaryOperator(UnaryExpressionOperator.Increment, "int", "int", null, null), 
					new UnaryOperator(UnaryExpressionOperator.Increment, "long", "long", null, null), 
					new UnaryOperator(UnaryExpressionOperator.Increment, "char", "char", null, null), 
					new UnaryOperator(UnaryExpressionOperator.Increment, "float", "float", null, null), 
					new UnaryOperator(UnaryExpressionOperator.Increment, "double", "double", null, null), 
					new UnaryOperator(UnaryExpressionOperator.Increment, "decimal", "decimal", null, null), 

					// --
					new UnaryOperator(UnaryExpressionOperator.Decrement, "byte", "byte", null, null), 
					new UnaryOperator(UnaryExpressionOperator.Decrement, "short", "short", null, null), 
					new UnaryOperator(UnaryExpressionOperator.Decrement, "int", "int", null, null), 
					new UnaryOperator(UnaryExpressionOperator.Decrement, "long", "long", null, null), 
					new UnaryOperator(UnaryExpressionOperator.Decrement, "char", "char", null, null), 
					new UnaryOperator(UnaryExpressionOperator.Decrement, "float", "float", null, null), 
					new UnaryOperator(UnaryExpressionOperator.Decrement, "double", "double", null, null), 
					new UnaryOperator(UnaryExpressionOperator.Decrement, "decimal", "decimal", null, null)
				};
			}
		}

		/// <summary>
		/// Builds the binary table once, using the same null guard as the unary table. Entries list
		/// the result type, then the left operand type, then the right operand type. Arithmetic
		/// covers the five numeric types. Shifts allow only int or long on the left and take an int
		/// count. Relational operators cover the numeric types, while equality and inequality also
		/// cover bool, object and string. The &amp;, | and ^ entries cover int, long and bool.
		/// &amp;&amp; and || can be folded but have no instruction generator.
		/// </summary>
		static void InitBinaryOperators()
		{
			// Repeated calls leave the existing list and any enum entries untouched.
			if (binaryOperators == null)
			{
				// For string Plus, string with string maps to Concat(string, string). The two
				// mixed entries, string with object and object with string, both map to
				// Concat(object, object). Folding for all three goes through Plus, which handles
				// only string and null literals.
				binaryOperators = new List<BinaryOperator>
				{
					// multiplication
					new BinaryOperator(BinaryExpressionOperator.Multiply, "int", "int", "int", 
					                   Multiplication, GenerateInstructionsMultiplication), 
					new BinaryOperator(BinaryExpressionOperator.Multiply, "long", "long", "long", 
					                   Multiplication, GenerateInstructionsMultiplication), 
					new BinaryOperator(BinaryExpressionOperator.Multiply, "float", "float", "float", 
					                   Multiplication, GenerateInstructionsMultiplication), 
					new BinaryOperator(BinaryExpressionOperator.Multiply, "double", "double", "double", 
					                   Multiplication, GenerateInstructionsMultiplication), 
					new BinaryOperator(BinaryExpressionOperator.Multiply, "decimal", "decimal", 
					                   "decimal", Multiplication, GenerateInstructionsMultiplication), 

					// division
					new BinaryOperator(BinaryExpressionOperator.Devide, "int", "int", "int", 
					                   Division, GenerateInstructionsDivision),
					new BinaryOperator(BinaryExpressionOperator.Devide, "long", "long", "long", 
					                   Division, GenerateInstructionsDivision),
					new BinaryOperator(BinaryExpressionOperator.Devide, "float", "float", "float", 
					                   Division, GenerateInstructionsDivision),
					new BinaryOperator(BinaryExpressionOperator.Devide, "double", "double", "double", 
					                   Division, GenerateInstructionsDivision),
					new BinaryOperator(BinaryExpressionOperator.Devide, "decimal", "decimal", "decimal", 
					                   Division, GenerateInstructionsDivision),

					// remainder
					new BinaryOperator(BinaryExpressionOperator.Remainder, "int", "int", "int", 
					                   Remainder, GenerateInstructionsRemainder),
					new BinaryOperator(BinaryExpressionOperator.Remainder, "long", "long", "long", 
					                   Remainder, GenerateInstructionsRemainder),
					new BinaryOperator(BinaryExpressionOperator.Remainder, "float", "float", "float", 
					                   Remainder, GenerateInstructionsRemainder),
					new BinaryOperator(BinaryExpressionOperator.Remainder, "double", "double", "double", 
					                   Remainder, GenerateInstructionsRemainder),
					new BinaryOperator(BinaryExpressionOperator.Remainder, "decimal", "decimal", "decimal", 
					                   Remainder, GenerateInstructionsRemainder),
					
					// addition
					new BinaryOperator(BinaryExpressionOperator.Plus, "int", "int", "int", 
					                   Plus, GenerateInstructionsPlus),
					new BinaryOperator(BinaryExpressionOperator.Plus, "long", "long", "long", 
					                   Plus, GenerateInstructionsPlus),
					new BinaryOperator(BinaryExpressionOperator.Plus, "float", "float", "float", 
					                   Plus, GenerateInstructionsPlus),
					new BinaryOperator(BinaryExpressionOperator.Plus, "double", "double", "double", 
					                   Plus, GenerateInstructionsPlus),
					new BinaryOperator(BinaryExpressionOperator.Plus, "decimal", "decimal", "decimal", 
					                   Plus, GenerateInstructionsPlus),
					new BinaryOperator(BinaryExpressionOperator.Plus, "string", "string", "string", 
					                   Plus, GenerateInstructionsConcatString),
					new BinaryOperator(BinaryExpressionOperator.Plus, "string", "string", "object", 
					                   Plus, GenerateInstructionsConcatObjects),
					new BinaryOperator(BinaryExpressionOperator.Plus, "string", "object", "string", 
					                   Plus, GenerateInstructionsConcatObjects),
					// subtraction
					new BinaryOperator(BinaryExpressionOperator.Minus, "int", "int", "int", 
					                   Minus, GenerateInstructionsMinus),
					new BinaryOperator(BinaryExpressionOperator.Minus, "long", "long", "long", 
					                   Minus, GenerateInstructionsMinus),
					new BinaryOperator(BinaryExpressionOperator.Minus, "float", "float", "float", 
					                   Minus, GenerateInstructionsMinus),
					new BinaryOperator(BinaryExpressionOperator.Minus, "double", "double", "double", 
					                   Minus, GenerateInstructionsMinus),
					new BinaryOperator(BinaryExpressionOperator.Minus, "decimal", "decimal", "decimal", 
					                   Minus, GenerateInstructionsMinus),

					// shift left
					new BinaryOperator(BinaryExpressionOperator.ShiftLeft, "int", "int", "int", 
					                   ShiftLeft, GenerateInstructionsShiftLeft),
					new BinaryOperator(BinaryExpressionOperator.ShiftLeft, "long", "long", "int", 
					                   ShiftLeft, GenerateInstructionsShiftLeft),

					// shift right
					new BinaryOperator(BinaryExpressionOperator.ShiftRight, "int", "int", "int", 
					                   ShiftRight, GenerateInstructionsShiftRight),
					new BinaryOperator(BinaryExpressionOperator.ShiftRight, "long", "long", "int", 
					                   ShiftRight, GenerateInstructionsShiftRight),
					
					// equality
					new BinaryOperator(BinaryExpressionOperator.Equality, "bool", "int", "int", 
					                   Equality, GenerateInstructionsEquality),
					new BinaryOperator(BinaryExpressionOperator.Equality, "bool", "long", "long", 
					                   Equality, GenerateInstructionsEquality),
					new BinaryOperator(BinaryExpressionOperator.Equality, "bool", "float", "float", 
					                   Equality, GenerateInstructionsEquality),
					new BinaryOperator(BinaryExpressionOperator.Equality, "bool", "double", "double", 
					                   Equality, GenerateInstructionsEquality),
					new BinaryOperator(BinaryExpressionOperator.Equality, "bool", "decimal", "decimal", 
					                   Equality, GenerateInstructionsEquality),
					new BinaryOperator(BinaryExpressionOperator.Equality, "bool", "bool", "bool", 
					                   Equality, GenerateInstructionsEquality),
					new BinaryOperator(BinaryExpressionOperator.Equality, "bool", "object", "object", 
					                   Equality, GenerateInstructionsEquality),
					new BinaryOperator(BinaryExpressionOperator.Equality, "bool", "string", "string", 
					                   Equality, GenerateInstructionsStringEquality),
					
					// non equality
					new BinaryOperator(BinaryExpressionOperator.NonEquality, "bool", "int", "int", 
					                   NonEquality, GenerateInstructionsNonEquality),
					new BinaryOperator(BinaryExpressionOperator.NonEquality, "bool", "long", "long", 
					                   NonEquality, GenerateInstructionsNonEquality),
					new BinaryOperator(BinaryExpressionOperator.NonEquality, "bool", "float", "float", 
					                   NonEquality, GenerateInstructionsNonEquality),
					new BinaryOperator(BinaryExpressionOperator.NonEquality, "bool", "double", "double", 
					                   NonEquality, GenerateInstructionsNonEquality),
					new BinaryOperator(BinaryExpressionOperator.NonEquality, "bool", "decimal", "decimal", 
					                   NonEquality, GenerateInstructionsNonEquality),
					new BinaryOperator(BinaryExpressionOperator.NonEquality, "bool", "bool", "bool", 
					                   NonEquality, GenerateInstructionsNonEquality),
					new BinaryOperator(BinaryExpressionOperator.NonEquality, "bool", "object", "object", 
					                   NonEquality, GenerateInstructionsNonEquality),
					new BinaryOperator(BinaryExpressionOperator.NonEquality, "bool", "string", "string", 
					                   NonEquality, GenerateInstructionsStringNonEquality),

					// less than
					new BinaryOperator(BinaryExpressionOperator.LessThan, "bool", "int", "int", 
					                   LessThan, GenerateInstructionsLessThan),
					new BinaryOperator(BinaryExpressionOperator.LessThan, "bool", "long", "long", 
					                   LessThan, GenerateInstructionsLessThan),
					new BinaryOperator(BinaryExpressionOperator.LessThan, "bool", "float", "float", 
					                   LessThan, GenerateInstructionsLessThan),
					new BinaryOperator(BinaryExpressionOperator.LessThan, "bool", "double", "double", 
					                   LessThan, GenerateInstructionsLessThan),
					new BinaryOperator(BinaryExpressionOperator.LessThan, "bool", "decimal", "decimal", 
					                   LessThan, GenerateInstructionsLessThan),
					
					// greater than
					new BinaryOperator(BinaryExpressionOperator.GreaterThan, "bool", "int", "int", 
					                   GreaterThan, GenerateInstructionsGreaterThan),
					new BinaryOperator(BinaryExpressionOperator.GreaterThan, "bool", "long", "long", 
					                   GreaterThan, GenerateInstructionsGreaterThan),
					new BinaryOperator(BinaryExpressionOperator.GreaterThan, "bool", "float", "float", 
					                   GreaterThan, GenerateInstructionsGreaterThan),
					new BinaryOperator(BinaryExpressionOperator.GreaterThan, "bool", "double", "double", 
					                   GreaterThan, GenerateInstructionsGreaterThan),
					new BinaryOperator(BinaryExpressionOperator.GreaterThan, "bool", "decimal", "decimal", 
					                   GreaterThan, GenerateInstructionsGreaterThan),
					
					// less or equal than
					new BinaryOperator(BinaryExpressionOperator.LessOrEqualThan, "bool", "int", "int", 
					                   LessOrEqualThan, GenerateInstructionsLessOrEqualThan),
					new BinaryOperator(BinaryExpressionOperator.LessOrEqualThan, "bool", "long", "long", 
					                   LessOrEqualThan, GenerateInstructionsLessOrEqualThan),
					new BinaryOperator(BinaryExpressionOperator.LessOrEqualThan, "bool", "float", "float", 
					                   LessOrEqualThan, GenerateInstructionsLessOrEqualThan),
					new BinaryOperator(BinaryExpressionOperator.LessOrEqualThan, "bool", "double", "double", 
					                   LessOrEqualThan, GenerateInstructionsLessOrEqualThan),
					new BinaryOperator(BinaryExpressionOperator.LessOrEqualThan, "bool", "decimal", "decimal", 
					                   LessOrEqualThan, GenerateInstructionsLessOrEqualThan),

					// greater or equal than
					new BinaryOperator(BinaryExpressionOperator.GreaterOrEqualThan, "bool", "int", "int", 
					                   GreaterOrEqualThan, GenerateInstructionsGreaterOrEqualThan),
					new BinaryOperator(BinaryExpressionOperator.GreaterOrEqualThan, "bool", "long", "long", 
					                   GreaterOrEqualThan, GenerateInstructionsGreaterOrEqualThan),
					new BinaryOperator(BinaryExpressionOperator.GreaterOrEqualThan, "bool", "float", "float", 
					                   GreaterOrEqualThan, GenerateInstructionsGreaterOrEqualThan),
					new BinaryOperator(BinaryExpressionOperator.GreaterOrEqualThan, "bool", "double", "double", 
					                   GreaterOrEqualThan, GenerateInstructionsGreaterOrEqualThan),
					new BinaryOperator(BinaryExpressionOperator.GreaterOrEqualThan, "bool", "decimal", "decimal", 
					                   GreaterOrEqualThan, GenerateInstructionsGreaterOrEqualThan),

					// logical and
					new BinaryOperator(BinaryExpressionOperator.BitwiseAnd, "int", "int", "int", 
					                   LogicalAnd, GenerateInstructionsLogicalAnd),
					new BinaryOperator(BinaryExpressionOperator.BitwiseAnd, "long", "long", "long", 
					                   LogicalAnd, GenerateInstructionsLogicalAnd),
					new BinaryOperator(BinaryExpressionOperator.BitwiseAnd, "bool", "bool", "bool", 
					                   LogicalAnd, GenerateInstructionsLogicalAnd),
					
					// logical or
					new BinaryOperator(BinaryExpressionOperator.BitwiseOr, "int", "int", "int", 
					                   LogicalOr, GenerateInstructionsLogicalOr),
					new BinaryOperator(BinaryExpressionOperator.BitwiseOr, "long", "long", "long", 
					                   LogicalOr, GenerateInstructionsLogicalOr),
					new BinaryOperator(BinaryExpressionOperator.BitwiseOr, "bool", "bool", "bool", 
					                   LogicalOr, GenerateInstructionsLogicalOr),
					
					// logical xor
					new BinaryOperator(BinaryExpressionOperator.Xor, "int", "int", "int", 
					                   LogicalXor, GenerateInstructionsLogicalXor),
					new BinaryOperator(BinaryExpressionOperator.Xor, "long", "long", "long", 
					                   LogicalXor, GenerateInstructionsLogicalXor),
					new BinaryOperator(BinaryExpressionOperator.Xor, "bool", "bool", "bool", 
					                   LogicalXor, GenerateInstructionsLogicalXor),
					
					// conditional and
					new BinaryOperator(BinaryExpressionOperator.ConditionalAnd, "bool", "bool", "bool", 
					                   ConditionalAnd, null),
					
					// conditional or
					new BinaryOperator(BinaryExpressionOperator.ConditionalOr, "bool", "bool", "bool", 
					                   ConditionalOr, null)
				};
			}
		}

		/// <summary>
		/// Calls AnalyzeDeclaration on each element in array order. An empty array does nothing,
		/// and a null array throws NullReferenceException from the foreach.
		/// </summary>
		static void AnalyzeDeclarations(Operator[] operators)
		{
			foreach (Operator op in operators)
				op.AnalyzeDeclaration();
		}

		/// <summary>
		/// Returns the very same node rather than a copy. This matches
		/// GenerateInstructionsUnaryPlus, which emits nothing.
		/// </summary>
		static LiteralNode UnaryPlus(LiteralNode p)
		{
			return p;
		}

		/// <summary>
		/// Dispatches on the runtime literal class, for example an IntLiteralNode holding 5 becomes
		/// a new IntLiteralNode holding -5. Unlike Plus, Minus and Multiplication, the negation is
		/// not inside checked, so its overflow behavior depends on the build's default arithmetic
		/// context.
		/// </summary>
		static LiteralNode UnaryMinus(LiteralNode p)
		{
			if (p is IntLiteralNode)
				return new IntLiteralNode(-((IntLiteralNode)p).Value);
			else if (p is LongLiteralNode)
				return new LongLiteralNode(-((LongLiteralNode)p).Value);
			else if (p is FloatLiteralNode)
				return new FloatLiteralNode(-((FloatLiteralNode)p).Value);
			else if (p is DoubleLiteralNode)
				return new DoubleLiteralNode(-((DoubleLiteralNode)p).Value);
			else if (p is DecimalLiteralNode)
				return new DecimalLiteralNode(-((DecimalLiteralNode)p).Value);
			// Any other literal class, such as a bool or string literal, produces null.
			return null;
		}

		static LiteralNode LogicalNegation(LiteralNode p)
		{
			// The cast is unconditional, so a non-bool literal throws InvalidCastException. The
			// table registers this function only for bool operands.
			return new BoolLiteralNode(!((BoolLiteralNode)p).Value);
		}

		/// <summary>
		/// Example: an int 5 gives ~5 = -6, and a long 0 gives -1.
		/// </summary>
		static LiteralNode BitwiseComplement(LiteralNode p)
		{
			if (p is IntLiteralNode)
				return new IntLiteralNode(~((IntLiteralNode)p).Value);
			else if (p is LongLiteralNode)
				return new LongLiteralNode(~((LongLiteralNode)p).Value);
			// Literal classes other than int and long produce null.
			return null;
		}
		
		/// <summary>
		/// Only p1's class is tested, and p2 is cast to that same class. Both operands must
		/// therefore already share one literal type, as every built-in Multiply entry requires, or
		/// the cast throws InvalidCastException.
		/// </summary>
		static LiteralNode Multiplication(LiteralNode p1, LiteralNode p2)
		{
			// Int and long products are checked. For example, 65536 * 65536 as int throws
			// OverflowException instead of wrapping to 0. Float and double overflow to infinity,
			// and decimal overflow throws OverflowException.
			if (p1 is IntLiteralNode)
				return new IntLiteralNode(checked(((IntLiteralNode)p1).Value * 
				                          ((IntLiteralNode)p2).Value));
			else if (p1 is LongLiteralNode)
				return new LongLiteralNode(checked(((LongLiteralNode)p1).Value * 
				                           ((LongLiteralNode)p2).Value));
			else if (p1 is FloatLiteralNode)
				return new FloatLiteralNode(((FloatLiteralNode)p1).Value * 
				                            ((FloatLiteralNode)p2).Value);
			else if (p1 is DoubleLiteralNode)
				return new DoubleLiteralNode(((DoubleLiteralNode)p1).Value * 
				                             ((DoubleLiteralNode)p2).Value);
			else if (p1 is DecimalLiteralNode)
				return new DecimalLiteralNode(((DecimalLiteralNode)p1).Value * 
				                              ((DecimalLiteralNode)p2).Value);
			// This is reached when p1 is none of the five numeric literal classes.
			return null;
		}

		/// <summary>
		/// Integer division truncates toward zero, so 7 / 2 is 3 and -7 / 2 is -3. An int or long
		/// zero divisor throws DivideByZeroException. Float and double instead give infinity, or
		/// NaN for 0 / 0, and a decimal zero divisor throws DivideByZeroException.
		/// </summary>
		static LiteralNode Division(LiteralNode p1, LiteralNode p2)
		{
			if (p1 is IntLiteralNode)
				return new IntLiteralNode(((IntLiteralNode)p1).Value / 
				                          ((IntLiteralNode)p2).Value);
			else if (p1 is LongLiteralNode)
				return new LongLiteralNode(((LongLiteralNode)p1).Value / 
				                           ((LongLiteralNode)p2).Value);
			else if (p1 is FloatLiteralNode)
				return new FloatLiteralNode(((FloatLiteralNode)p1).Value / 
				                            ((FloatLiteralNode)p2).Value);
			else if (p1 is DoubleLiteralNode)
				return new DoubleLiteralNode(((DoubleLiteralNode)p1).Value / 
				                             ((DoubleLiteralNode)p2).Value);
			else if (p1 is DecimalLiteralNode)
				return new DecimalLiteralNode(((DecimalLiteralNode)p1).Value / 
				                              ((DecimalLiteralNode)p2).Value);
			// This is reached when p1 is none of the five numeric literal classes.
			return null;
		}

		/// <summary>
		/// The sign of the result follows the dividend, so -7 % 3 is -1 and 7 % -3 is 1. For
		/// floating values, 5.5 % 2 is 1.5. An integer zero divisor throws DivideByZeroException,
		/// just as it does in Division.
		/// </summary>
		static LiteralNode Remainder(LiteralNode p1, LiteralNode p2)
		{
			if (p1 is IntLiteralNode)
				return new IntLiteralNode(((IntLiteralNode)p1).Value % 
				                          ((IntLiteralNode)p2).Value);
			else if (p1 is LongLiteralNode)
				return new LongLiteralNode(((LongLiteralNode)p1).Value % 
				                           ((LongLiteralNode)p2).Value);
			else if (p1 is FloatLiteralNode)
				return new FloatLiteralNode(((FloatLiteralNode)p1).Value % 
				                            ((FloatLiteralNode)p2).Value);
			else if (p1 is DoubleLiteralNode)
				return new DoubleLiteralNode(((DoubleLiteralNode)p1).Value % 
				                             ((DoubleLiteralNode)p2).Value);
			else if (p1 is DecimalLiteralNode)
				return new DecimalLiteralNode(((DecimalLiteralNode)p1).Value % 
				                              ((DecimalLiteralNode)p2).Value);
			// This is reached when p1 is none of the five numeric literal classes.
			return null;
		}
		
		/// <summary>
		/// Numeric cases test only p1 and cast p2 to match, with int and long sums checked. For
		/// example, int.MaxValue + 1 throws OverflowException. String cases check both sides. Two
		/// strings are joined, and a null literal on either side yields a new node holding just the
		/// other string, so "a" + null folds to "a". Any other pairing, such as a string with an
		/// int literal, returns null.
		/// </summary>
		static LiteralNode Plus(LiteralNode p1, LiteralNode p2)
		{
			if (p1 is IntLiteralNode)
				return new IntLiteralNode(checked(((IntLiteralNode)p1).Value + 
				                          ((IntLiteralNode)p2).Value));
			else if (p1 is LongLiteralNode)
				return new LongLiteralNode(checked(((LongLiteralNode)p1).Value + 
				                           ((LongLiteralNode)p2).Value));
			else if (p1 is FloatLiteralNode)
				return new FloatLiteralNode(((FloatLiteralNode)p1).Value + 
				                            ((FloatLiteralNode)p2).Value);
			else if (p1 is DoubleLiteralNode)
				return new DoubleLiteralNode(((DoubleLiteralNode)p1).Value + 
				                             ((DoubleLiteralNode)p2).Value);
			else if (p1 is DecimalLiteralNode)
				return new DecimalLiteralNode(((DecimalLiteralNode)p1).Value + 
				                              ((DecimalLiteralNode)p2).Value);
			else if (p1 is StringLiteralNode && p2 is StringLiteralNode)
				return new StringLiteralNode(((StringLiteralNode)p1).Value + 
				                             ((StringLiteralNode)p2).Value);
			else if (p1 is StringLiteralNode && p2 is NullLiteralNode)
				return new StringLiteralNode(((StringLiteralNode)p1).Value);
			else if (p1 is NullLiteralNode && p2 is StringLiteralNode)
				return new StringLiteralNode(((StringLiteralNode)p2).Value);
			// This is also the result for two null literals, because no branch accepts
			// NullLiteralNode on both sides.
			return null;
		}
		
		/// <summary>
		/// Uses the same checked int and long rule as Plus. For example, int.MinValue - 1 throws
		/// OverflowException. Float and double results are not checked.
		/// </summary>
		static LiteralNode Minus(LiteralNode p1, LiteralNode p2)
		{
			if (p1 is IntLiteralNode)
				return new IntLiteralNode(checked(((IntLiteralNode)p1).Value - 
				                          ((IntLiteralNode)p2).Value));
			else if (p1 is LongLiteralNode)
				return new LongLiteralNode(checked(((LongLiteralNode)p1).Value - 
				                           ((LongLiteralNode)p2).Value));
			else if (p1 is FloatLiteralNode)
				return new FloatLiteralNode(((FloatLiteralNode)p1).Value - 
				                            ((FloatLiteralNode)p2).Value);
			else if (p1 is DoubleLiteralNode)
				return new DoubleLiteralNode(((DoubleLiteralNode)p1).Value - 
				                             ((DoubleLiteralNode)p2).Value);
			else if (p1 is DecimalLiteralNode)
				return new DecimalLiteralNode(((DecimalLiteralNode)p1).Value - 
				                              ((DecimalLiteralNode)p2).Value);
			// This is reached when p1 is none of the five numeric literal classes.
			return null;
		}

		/// <summary>
		/// The count is always read from an IntLiteralNode, even for a long left operand, which
		/// matches the long entries whose right type is int. C# masks the count to the low 5 bits
		/// for int and the low 6 bits for long. So 1 &lt;&lt; 33 gives 2, but 1L &lt;&lt; 33 gives
		/// 8589934592.
		/// </summary>
		static LiteralNode ShiftLeft(LiteralNode p1, LiteralNode p2)
		{
			if (p1 is IntLiteralNode)
				return new IntLiteralNode(((IntLiteralNode)p1).Value << 
				                          ((IntLiteralNode)p2).Value);
			else if (p1 is LongLiteralNode)
				return new LongLiteralNode(((LongLiteralNode)p1).Value << 
				                           ((IntLiteralNode)p2).Value);
			// Left operands other than int and long produce null.
			return null;
		}
		
		/// <summary>
		/// This is an arithmetic shift on signed values, so -8 &gt;&gt; 1 gives -4 and 8 &gt;&gt; 1
		/// gives 4. The count is masked the same way as in ShiftLeft.
		/// </summary>
		static LiteralNode ShiftRight(LiteralNode p1, LiteralNode p2)
		{
			if (p1 is IntLiteralNode)
				return new IntLiteralNode(((IntLiteralNode)p1).Value >> 
				                          ((IntLiteralNode)p2).Value);
			else if (p1 is LongLiteralNode)
				return new LongLiteralNode(((LongLiteralNode)p1).Value >> 
				                           ((IntLiteralNode)p2).Value);
			// Left operands other than int and long produce null.
			return null;
		}
		
		/// <summary>
		/// Boxes both values and delegates to Comparer.Default, which calls the first value's
		/// IComparable.CompareTo. Boxed values of different types, such as an int and a long, throw
		/// ArgumentException. Two nulls compare as equal, and null sorts below any value. Strings
		/// are ordered by current-culture comparison.
		/// </summary>
		static int Compare(LiteralNode p1, LiteralNode p2)
		{
			return Comparer.Default.Compare(p1.ValueAsObject, p2.ValueAsObject);
		}
		
		/// <summary>
		/// True when either operand is a float or double NaN, which no comparison but != holds for.
		/// </summary>
		static bool Unordered(LiteralNode p1, LiteralNode p2)
		{
			// This check is needed because double.CompareTo and float.CompareTo treat NaN as equal
			// to NaN and below every number. Without the check, folding would give true for both
			// NaN == NaN and NaN < 1.0.
			object v1 = p1.ValueAsObject, v2 = p2.ValueAsObject;
			// Only float and double are tested, since int, long, decimal and bool values have no
			// NaN.
			return v1 is double && double.IsNaN((double)v1) || v2 is double && double.IsNaN((double)v2) ||
				v1 is float && float.IsNaN((float)v1) || v2 is float && float.IsNaN((float)v2);
		}
		
		static LiteralNode Equality(LiteralNode p1, LiteralNode p2)
		{
			// When either side is NaN, the && short-circuits, so Compare is never reached and the
			// result is false.
			return new BoolLiteralNode(!Unordered(p1, p2) && Compare(p1, p2) == 0);
		}
		
		static LiteralNode NonEquality(LiteralNode p1, LiteralNode p2)
		{
			// This is the exact complement of Equality. For example, NaN != NaN is true, and 3 !=
			// 4 is true because Compare returns a negative value.
			return new BoolLiteralNode(Unordered(p1, p2) || Compare(p1, p2) != 0);
		}
		
		static LiteralNode LessThan(LiteralNode p1, LiteralNode p2)
		{
			// Example: 2 < 3 gives Compare -1 and so true, while any comparison involving NaN
			// gives false.
			return new BoolLiteralNode(!Unordered(p1, p2) && Compare(p1, p2) < 0);
		}
		
		static LiteralNode LessOrEqualThan(LiteralNode p1, LiteralNode p2)
		{
			// Like LessThan, this also returns false whenever either side is NaN.
			return new BoolLiteralNode(!Unordered(p1, p2) && Compare(p1, p2) <= 0);
		}
		
		
		static LiteralNode GreaterThan(LiteralNode p1, LiteralNode p2)
		{
			// Gives true only when both sides are ordered and Compare is positive.
			return new BoolLiteralNode(!Unordered(p1, p2) && Compare(p1, p2) > 0);
		}
		
		static LiteralNode GreaterOrEqualThan(LiteralNode p1, LiteralNode p2)
		{
			// Like the other relational folds, this returns false whenever either side is NaN.
			return new BoolLiteralNode(!Unordered(p1, p2) && Compare(p1, p2) >= 0);
		}
		
		/// <summary>
		/// Applies &amp; to integers and to bools, without short-circuiting. For example, 6 &amp; 3
		/// gives 2.
		/// </summary>
		static LiteralNode LogicalAnd(LiteralNode p1, LiteralNode p2)
		{
			if (p1 is IntLiteralNode)
				return new IntLiteralNode(((IntLiteralNode)p1).Value & 
				                          ((IntLiteralNode)p2).Value);
			else if (p1 is LongLiteralNode)
				return new LongLiteralNode(((LongLiteralNode)p1).Value & 
				                           ((LongLiteralNode)p2).Value);
			else if (p1 is BoolLiteralNode)
				return new BoolLiteralNode(((BoolLiteralNode)p1).Value & 
				                           ((BoolLiteralNode)p2).Value);
			// Literal classes other than int, long and bool produce null.
			return null;
		}

		/// <summary>
		/// Example: 6 | 3 gives 7.
		/// </summary>
		static LiteralNode LogicalOr(LiteralNode p1, LiteralNode p2)
		{
			if (p1 is IntLiteralNode)
				return new IntLiteralNode(((IntLiteralNode)p1).Value | 
				                          ((IntLiteralNode)p2).Value);
			else if (p1 is LongLiteralNode)
				return new LongLiteralNode(((LongLiteralNode)p1).Value | 
				                           ((LongLiteralNode)p2).Value);
			else if (p1 is BoolLiteralNode)
				return new BoolLiteralNode(((BoolLiteralNode)p1).Value | 
				                           ((BoolLiteralNode)p2).Value);
			// Literal classes other than int, long and bool produce null.
			return null;
		}

		/// <summary>
		/// Example: 6 ^ 3 gives 5, and true ^ true gives false.
		/// </summary>
		static LiteralNode LogicalXor(LiteralNode p1, LiteralNode p2)
		{
			if (p1 is IntLiteralNode)
				return new IntLiteralNode(((IntLiteralNode)p1).Value ^ 
				                          ((IntLiteralNode)p2).Value);
			else if (p1 is LongLiteralNode)
				return new LongLiteralNode(((LongLiteralNode)p1).Value ^ 
				                           ((LongLiteralNode)p2).Value);
			else if (p1 is BoolLiteralNode)
				return new BoolLiteralNode(((BoolLiteralNode)p1).Value ^ 
				                           ((BoolLiteralNode)p2).Value);
			// Literal classes other than int, long and bool produce null.
			return null;
		}

		/// <summary>
		/// This runs only on operands that are already literals, so there is no evaluation left to
		/// skip. Both values are simply combined with &amp;&amp;. The matching table entry has no
		/// instruction generator.
		/// </summary>
		static LiteralNode ConditionalAnd(LiteralNode p1, LiteralNode p2)
		{
			if (p1 is BoolLiteralNode)
				return new BoolLiteralNode(((BoolLiteralNode)p1).Value && 
				                           ((BoolLiteralNode)p2).Value);
			// Produces null when p1 is not a bool literal.
			return null;
		}

		/// <summary>
		/// Like ConditionalAnd, this combines two bool literals with || and has no instruction
		/// generator in the table.
		/// </summary>
		static LiteralNode ConditionalOr(LiteralNode p1, LiteralNode p2)
		{
			if (p1 is BoolLiteralNode)
				return new BoolLiteralNode(((BoolLiteralNode)p1).Value || 
				                           ((BoolLiteralNode)p2).Value);
			// Produces null when p1 is not a bool literal.
			return null;
		}

		/// <summary>
		/// Appends nothing, so the operand value is left as the result.
		/// </summary>
		static void GenerateInstructionsUnaryPlus(InstructionSequence instructions)
		{ }

		/// <summary>
		/// One Negate instruction serves all five numeric types registered for unary minus.
		/// </summary>
		static void GenerateInstructionsUnaryMinus(InstructionSequence instructions)
		{
			instructions.Add(InstructionCode.Negate);
		}

		/// <summary>
		/// Emits operand == 0 instead of a separate negation instruction. It relies on false
		/// comparing equal to the byte constant 0, so false gives true and true gives false.
		/// </summary>
		static void GenerateInstructionsLogicalNegation(InstructionSequence instructions)
		{
			instructions.Add(InstructionCode.LoadConstant, (byte)0);
			instructions.Add(InstructionCode.Equal);		
		}			

		static void GenerateInstructionsBitwiseComplement(InstructionSequence instructions)
		{
			// The Not instruction implements ~ only. Logical ! is emitted through the
			// compare-with-zero sequence above.
			instructions.Add(InstructionCode.Not);			
		}	
		
		/// <summary>
		/// Each arithmetic generator emits one instruction and is shared by all the numeric types
		/// in its table rows. The instruction itself must therefore handle int, long, float, double
		/// and decimal operands.
		/// </summary>
		static void GenerateInstructionsMultiplication(InstructionSequence instructions)
		{
			instructions.Add(InstructionCode.Multiply);			
		}	

		static void GenerateInstructionsDivision(InstructionSequence instructions)
		{
			instructions.Add(InstructionCode.Devide);			
		}	
		
		static void GenerateInstructionsRemainder(InstructionSequence instructions)
		{
			instructions.Add(InstructionCode.Remainder);			
		}	

		static void GenerateInstructionsPlus(InstructionSequence instructions)
		{
			instructions.Add(InstructionCode.Add);			
		}	
		
		static void GenerateInstructionsConcatString(InstructionSequence instructions)
		{
			// Finds the Concat method group on the string type in the current compiler's type
			// table. If the lookup returns something other than a MethodGroupNode, the cast throws
			// InvalidCastException.
			MethodGroupNode group =  (MethodGroupNode)MiniCSharpCompiler.CurrentCompiler.TypeTable.GetType("string").MemberLookup("Concat", null);
			MethodDeclarationNode best = null;

			// Overloads are matched by their parameter type names, so the first two-parameter
			// overload taking string and string is selected.
			foreach (MethodDeclarationNode method in group.Methods)
				if (method.FormalParameters.Count == 2 &&
				    method.FormalParameters[0].Type.TypeDeclaration.Name == "string" &&
				    method.FormalParameters[1].Type.TypeDeclaration.Name == "string")
				{
					best = method;
					break;
				}
			// If no overload matched, best is still null when the Call is added.
			instructions.Add(InstructionCode.Call, best);			
		}	

		/// <summary>
		/// Serves both mixed entries, string with object and object with string, by selecting the
		/// first Concat overload with exactly two object parameters.
		/// </summary>
		static void GenerateInstructionsConcatObjects(InstructionSequence instructions)
		{
			MethodGroupNode group =  (MethodGroupNode)MiniCSharpCompiler.CurrentCompiler.TypeTable.GetType("string").MemberLookup("Concat", null);
			MethodDeclarationNode best = null;
			
			foreach (MethodDeclarationNode method in group.Methods)
				if (method.FormalParameters.Count == 2 &&
				    method.FormalParameters[0].Type.TypeDeclaration.Name == "object" &&
				    method.FormalParameters[1].Type.TypeDeclaration.Name == "object")
				{
					best = method;
					break;
				}
			// As in GenerateInstructionsConcatString, best stays null if no overload matched.
			instructions.Add(InstructionCode.Call, best);			
		}		

		static void GenerateInstructionsMinus(InstructionSequence instructions)
		{
			instructions.Add(InstructionCode.Subtract);			
		}	

		static void GenerateInstructionsShiftLeft(InstructionSequence instructions)
		{
			instructions.Add(InstructionCode.ShiftLeft);			
		}		

		static void GenerateInstructionsShiftRight(InstructionSequence instructions)
		{
			instructions.Add(InstructionCode.ShiftRight);			
		}
		
		/// <summary>
		/// Object, bool and numeric equality all use this single Equal instruction. Strings are the
		/// exception and go through GenerateInstructionsStringEquality.
		/// </summary>
		static void GenerateInstructionsEquality(InstructionSequence instructions)
		{
			instructions.Add(InstructionCode.Equal);			
		}
		
		/// <summary>
		/// Calls string.Equals instead of emitting Equal. Each parameter's type declaration is
		/// compared by reference against the string declaration, and the Static modifier is
		/// required so that the instance Equals overload is skipped.
		/// </summary>
		static void GenerateInstructionsStringEquality(InstructionSequence instructions)
		{
			TypeDeclarationNode typeDecl = MiniCSharpCompiler.CurrentCompiler.TypeTable.GetType("string");
			MethodGroupNode group =  (MethodGroupNode)typeDecl.MemberLookup("Equals", null);
			FunctionMemberNode best = null;
			
			foreach (MethodDeclarationNode method in group.Methods)
				if (method.OtherModifiers.Contains(TypeMemberModifier.Static) && 
				    method.FormalParameters.Count == 2 &&
				    method.FormalParameters[0].Type.TypeDeclaration == typeDecl &&
				    method.FormalParameters[1].Type.TypeDeclaration == typeDecl)
				{
					best = method;
					break;
				}
			// The call leaves the comparison's bool result in place of the two operands.
			instructions.Add(InstructionCode.Call, best);			
		}

		/// <summary>
		/// Emits (a == b) == 0. For example, with 3 and 4 the first Equal yields false, and
		/// comparing that with 0 yields true.
		/// </summary>
		static void GenerateInstructionsNonEquality(InstructionSequence instructions)
		{
			instructions.Add(InstructionCode.Equal);
			instructions.Add(InstructionCode.LoadConstant, (byte)0);
			instructions.Add(InstructionCode.Equal);
		}
		
		/// <summary>
		/// Repeats the static string.Equals lookup from GenerateInstructionsStringEquality. It then
		/// negates the call's result with the same compare-with-zero step that NonEquality uses.
		/// </summary>
		static void GenerateInstructionsStringNonEquality(InstructionSequence instructions)
		{
			TypeDeclarationNode typeDecl = MiniCSharpCompiler.CurrentCompiler.TypeTable.GetType("string");
			MethodGroupNode group =  (MethodGroupNode)typeDecl.MemberLookup("Equals", null);
			FunctionMemberNode best = null;
			
			foreach (MethodDeclarationNode method in group.Methods)
				if (method.OtherModifiers.Contains(TypeMemberModifier.Static) && 
				    method.FormalParameters.Count == 2 &&
				    method.FormalParameters[0].Type.TypeDeclaration == typeDecl &&
				    method.FormalParameters[1].Type.TypeDeclaration == typeDecl)
				{
					best = method;
					break;
				}
			instructions.Add(InstructionCode.Call, best);			
			// This is the same negation idiom used for logical ! and numeric !=, and it assumes
			// false compares equal to 0.
			instructions.Add(InstructionCode.LoadConstant, (byte)0);
			instructions.Add(InstructionCode.Equal);
		}
		
		/// <summary>
		/// Each relational operator maps to a single instruction. The NaN handling in Unordered
		/// affects only folding. Emitted comparisons yield whatever the instruction itself gives
		/// for NaN.
		/// </summary>
		static void GenerateInstructionsLessThan(InstructionSequence instructions)
		{
			instructions.Add(InstructionCode.LessThan);
		}
		
		static void GenerateInstructionsGreaterThan(InstructionSequence instructions)
		{
			instructions.Add(InstructionCode.GreaterThan);
		}
		
		static void GenerateInstructionsLessOrEqualThan(InstructionSequence instructions)
		{
			instructions.Add(InstructionCode.LessOrEqualThan);
		}
		
		static void GenerateInstructionsGreaterOrEqualThan(InstructionSequence instructions)
		{
			instructions.Add(InstructionCode.GreaterOrEqualThan);
		}

		/// <summary>
		/// The And, Or and Xor instructions serve int, long, bool and enum entries alike.
		/// </summary>
		static void GenerateInstructionsLogicalAnd(InstructionSequence instructions)
		{
			instructions.Add(InstructionCode.And);
		}

		static void GenerateInstructionsLogicalOr(InstructionSequence instructions)
		{
			instructions.Add(InstructionCode.Or);
		}

		static void GenerateInstructionsLogicalXor(InstructionSequence instructions)
		{
			instructions.Add(InstructionCode.Xor);
		}
		
		static void AddError(Position pos, CompilerErrorCode code, params object[] args)
		{
			// Forwards the position, code and arguments to the current compiler's error list, so a
			// compiler must be current when this is called.
			MiniCSharpCompiler.CurrentCompiler.ErrorList.Add(pos, code, args);
		}

		/// <summary>
		/// The next lookup or initialization rebuilds only the built-in entries. Enum entries added
		/// earlier are lost, so each enum must be registered again after a Clear.
		/// </summary>
		public static void Clear()
		{
			unaryOperators = null;
			binaryOperators = null;
		}

		/// <summary>
		/// Both Init calls must run first, because AddRange on a list that is still null would
		/// throw NullReferenceException. Entries use the enum's name as their type string. For
		/// binary operators, Plus exists only as enum plus int, not int plus enum, and there is no
		/// enum multiply, divide or shift. Calling this twice for the same enum appends duplicate
		/// entries, which the lookups then return twice.
		/// </summary>
		public static void AddOperatorsForEnum(EnumDeclarationNode enumDeclarationNode)
		{
			InitBinaryOperators();
			InitUnaryOperators();
			
			// Enums get only ~, ++ and --. Unary plus, unary minus and ! get no entries for enum
			// types. The ++ and -- entries carry null delegates, like the built-in ones.
			unaryOperators.AddRange( new []
			    {
					// bitwise complement
					new UnaryOperator(UnaryExpressionOperator.BitwiseComplement, enumDeclarationNode.Name, enumDeclarationNode.Name, 
					                  BitwiseComplement, GenerateInstructionsBitwiseComplement), 

					// ++ 
					new UnaryOperator(UnaryExpressionOperator.Increment, enumDeclarationNode.Name, enumDeclarationNode.Name, null, null), 
					// --
					new UnaryOperator(UnaryExpressionOperator.Decrement, enumDeclarationNode.Name, enumDeclarationNode.Name, null, null), 
				}
			);

			// Argument order is result, left, right. The first Minus entry means enum - enum
			// yields int, and the second means enum - int yields the enum. Plus adds an int to
			// an enum value.
			binaryOperators.AddRange(
			  new []
			  {
				new BinaryOperator(BinaryExpressionOperator.Plus, enumDeclarationNode.Name, enumDeclarationNode.Name, "int",
			 				   Plus, GenerateInstructionsPlus),
			  	new BinaryOperator(BinaryExpressionOperator.Minus, "int", enumDeclarationNode.Name, enumDeclarationNode.Name,
			  					   Minus, GenerateInstructionsMinus),
				new BinaryOperator(BinaryExpressionOperator.Minus, enumDeclarationNode.Name, enumDeclarationNode.Name, "int",
				                   Minus, GenerateInstructionsMinus),
				new BinaryOperator(BinaryExpressionOperator.Equality, "bool", enumDeclarationNode.Name, enumDeclarationNode.Name, 
									Equality, GenerateInstructionsEquality),
				 new BinaryOperator(BinaryExpressionOperator.NonEquality, "bool", enumDeclarationNode.Name, enumDeclarationNode.Name, 
									NonEquality, GenerateInstructionsNonEquality),
				 new BinaryOperator(BinaryExpressionOperator.LessThan, "bool", enumDeclarationNode.Name, enumDeclarationNode.Name, 
									LessThan, GenerateInstructionsLessThan),
				 new BinaryOperator(BinaryExpressionOperator.GreaterThan, "bool", enumDeclarationNode.Name, enumDeclarationNode.Name, 
									GreaterThan, GenerateInstructionsGreaterThan),

				 // less or equal than
				 new BinaryOperator(BinaryExpressionOperator.LessOrEqualThan, "bool", enumDeclarationNode.Name, enumDeclarationNode.Name, 
									LessOrEqualThan, GenerateInstructionsLessOrEqualThan),

				 // greater or equal than
				 new BinaryOperator(BinaryExpressionOperator.GreaterOrEqualThan, "bool", enumDeclarationNode.Name, enumDeclarationNode.Name , 
									GreaterOrEqualThan, GenerateInstructionsGreaterOrEqualThan),

				 // logical and
				 new BinaryOperator(BinaryExpressionOperator.BitwiseAnd, enumDeclarationNode.Name, enumDeclarationNode.Name, enumDeclarationNode.Name, 
									LogicalAnd, GenerateInstructionsLogicalAnd),

				 // logical or
				 new BinaryOperator(BinaryExpressionOperator.BitwiseOr, enumDeclarationNode.Name, enumDeclarationNode.Name, enumDeclarationNode.Name, 
									LogicalOr, GenerateInstructionsLogicalOr),

				 // logical xor
				 new BinaryOperator(BinaryExpressionOperator.Xor, enumDeclarationNode.Name, enumDeclarationNode.Name, enumDeclarationNode.Name,
									LogicalXor, GenerateInstructionsLogicalXor),
			     }
					);
		}
	}
}
