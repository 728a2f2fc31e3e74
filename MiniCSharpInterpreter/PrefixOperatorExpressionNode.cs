/*
 * Represents the prefix operators ++, --, unary +, unary -, ! and ~. Analysis resolves a
 * predefined unary operator for the operand and takes its return type. For ++ and -- it also
 * checks that the operand can be written. For ! it swaps the true and false definite assignment
 * states of the member's locals, and for the other four operators it folds a constant operand into
 * a constant value. Generation handles three cases. For ++ and -- it writes the changed operand
 * back and yields the new value. A folded constant is emitted directly. Otherwise the operand is
 * evaluated, converted to the operator's parameter type and the operator is applied.
 */
using System;
using System.Collections.Generic;

namespace MiniCSharpInterpreter
{
    /// <remarks>
    /// Expression types:
    /// 
    /// ++ expression
    /// -- expression
    /// +  expression
    /// -  expression
    /// !  expression
    /// ~  expression
    /// 
    /// Expression classifications:
    /// 
    /// ++ expression:    value
    /// -- expression:    value
    /// +  expression:    value
    /// -  expression:    value
    /// !  expression:    value
    /// ~  expression:    value
    /// </remarks>
    class PrefixOperatorExpressionNode: ExpressionNode
    {
        #region Private Fields

        UnaryExpressionOperator expressionOperator;
        ExpressionNode expression;
        /// <summary>
        /// Operator chosen by overload resolution; its parameter type drives the constant check and
        /// the operand conversion.
        /// </summary>
        UnaryOperator operation;

        #endregion Private Fields

        #region Constructors

        /// <summary>
        /// Starts with the operand's type; analysis replaces it with the chosen operator's return
        /// type.
        /// </summary>
        public PrefixOperatorExpressionNode(UnaryExpressionOperator op, ProgramNode expression) :
            base(((ExpressionNode)expression).Type)
        {
            expressionOperator = op;
            this.expression = (ExpressionNode)expression;
        }

        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// Returns the operator of the expression.
        /// </summary>
        public UnaryExpressionOperator Operator
        {
            get { return expressionOperator; }
        }

        /// <summary>
        /// Returns the expression.
        /// </summary>
        public ExpressionNode Expression
        {
            get { return expression; }
        }

        /// <summary>
        /// Returns true if the expression can be a statement, i.e. an
        /// increment or a decrement expression.
        /// </summary>
        public override bool IsStatementExpression
        {
            get { return expressionOperator == UnaryExpressionOperator.Decrement || expressionOperator == UnaryExpressionOperator.Increment; }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Analyzes the expression from the semantic point of view.
        /// </summary>
        /// <param name="containingMember">
        /// The type member containing this expression.
        /// </param>
        /// <param name="containingDeclarationSpace">
        /// The declaration space containing this expression.
        /// </param>        
        public override void AnalyzeExecutableCode(TypeMemberDeclarationNode containingMember, SymbolTable containingDeclarationSpace)
        {
            expression.AnalyzeExecutableCode(containingMember, containingDeclarationSpace);
            if (expression.Erroneous)
            {
                erroneous = true;
                return;
            }

            // Negation swaps the outcome on which an assignment is known: a local assigned only
            // when the operand is true is assigned only when the negation is false, and the
            // reverse. Only locals of a FunctionMemberNode member are updated.
            if (containingMember is FunctionMemberNode && expressionOperator == UnaryExpressionOperator.Not)
            {
                foreach (ILocalDeclaration decl in ((FunctionMemberNode)containingMember).LocalDeclarations)
                {
                    if (decl.DefiniteAssignmentState == DefiniteAssignmentState.AssignedAfterFalse)
                    {
                        decl.DefiniteAssignmentState = DefiniteAssignmentState.AssignedAfterTrue;
                    }
                    else if (decl.DefiniteAssignmentState == DefiniteAssignmentState.AssignedAfterTrue)
                    {
                        decl.DefiniteAssignmentState = DefiniteAssignmentState.AssignedAfterFalse;
                    }
                }
            }

            // Only ++ and -- write the operand. A plain value, a field that is read-only in this
            // member, or a property without a set accessor is reported.
            if (expressionOperator == UnaryExpressionOperator.Increment ||
                expressionOperator == UnaryExpressionOperator.Decrement)
            {
                switch (expression.Classification)
                {
                    case ExpressionClassification.Value:
                        AddError(
                          expression.Position,
                          CompilerErrorCode.LeftHandSideOfAnAssignmentMustBeAVariablePropertyOrElementAccess);
                        break;

                    case ExpressionClassification.Variable:
                        FieldDeclarationNode fieldDeclaration = ((NameAccessNode)expression).Declaration as FieldDeclarationNode;
                        if (fieldDeclaration != null && fieldDeclaration.IsReadOnlyIn(containingMember))
                        {
                            if (fieldDeclaration.OtherModifiers.Contains(TypeMemberModifier.Static))
                            {
                                AddError(CompilerErrorCode.AStaticReadonlyFieldCannotBeAssignedTo);
                            }
                            else
                            {
                                AddError(CompilerErrorCode.AReadonlyFieldCannotBeAssignedTo);
                            }
                        }
                        break;

                    case ExpressionClassification.PropertyAccess:
                        PropertyDeclarationNode declaration = ((NameAccessNode)expression).Declaration as PropertyDeclarationNode;
                        if (declaration.SetAccessor == null)
                        {
                            AddError(CompilerErrorCode.PropertyCannotBeAssignedTo, declaration);
                        }
                        break;
                }
            }

            IList<IOverloadable> applicableOperators = GetListOfApplicableOperators();

            // No predefined operator accepts the operand's type; analysis stops before any
            // folding.
            if (applicableOperators == null || applicableOperators.Count == 0)
            {
                AddError(
                    CompilerErrorCode.UnaryOperatorCannotBeApplied,
                    OperatorToString(expressionOperator),
                    expression.Type.Name);
                return;
            }

            // The first result of overload resolution is used as the operator.
            operation = (UnaryOperator)applicableOperators[0];
            operation.AnalyzeDeclaration();

            type = operation.ReturnType;

            base.AnalyzeExecutableCode(containingMember, containingDeclarationSpace);

            // Once the type is known, the four operators that do not write their operand try to
            // fold a constant operand.
            switch (this.Operator)
            {
                case UnaryExpressionOperator.UnaryPlus:
                case UnaryExpressionOperator.UnaryMinus:
                case UnaryExpressionOperator.Not:
                case UnaryExpressionOperator.BitwiseComplement:
                    if (Expression.ConstantValue != null)
                    {
                        // Folding requires the constant to convert to the operator's parameter
                        // type by an identity, numeric, enumeration or constant-expression
                        // conversion, or to be the null literal under a reference conversion;
                        // otherwise no constant is computed here and the operator runs at
                        // execution time.
                        bool isAssignable = false;
                        TypeDeclarationNode destination = operation.FormalParameters[0].Type.TypeDeclaration;
                        ConversionType conversion = Conversions.CanImplicitlyConvert(Expression, destination);
                        switch (conversion)
                        {
                            case ConversionType.Identity:
                                isAssignable = true;
                                break;
                            case ConversionType.Numeric:
                                isAssignable = true;
                                break;
                            case ConversionType.Enumeration:
                                isAssignable = true;
                                break;

                            case ConversionType.ConstantExpression:
                                isAssignable = true;
                                break;

                            case ConversionType.Reference:
                                if (Expression is NullLiteralNode)
                                {
                                    isAssignable = true;
                                }
                                break;
                        }

                        if (isAssignable)
                        {
                            // Example: for -5 the constant operand passes the conversion check and
                            // GetConstantValue returns the folded result, which generation then
                            // emits directly.
                            constantValue = operation.GetConstantValue(Expression);
                        }
                    }
                    break;
            }
        }

        public override void GenerateInstructions(InstructionSequence instructions, ExpressionInstructionsType type)
        {
            TempVariable tmpVariable = null;

            switch (Operator)
            {
                case UnaryExpressionOperator.Increment:
                case UnaryExpressionOperator.Decrement:
                    // Generate code for basic actions.
                    if ((type & ExpressionInstructionsType.Basic) != 0)
                    {
                        // Basic alone evaluates the parts that locate the operand, such as an
                        // instance or indices, without loading its value.
                        expression.GenerateInstructions(instructions, ExpressionInstructionsType.Basic);

                        // Avoid second calculation of index and instance
                        // expressions.
                        int count = ExpressionNode.GetDuplicateValuesCount(expression);
                        // Copies the locating values so the load below consumes one set and the
                        // store the other.
                        if (count > 0) instructions.Add(InstructionCode.Duplicate, count);

                        expression.GenerateInstructions(instructions, ExpressionInstructionsType.LoadValue);

                        // The int constant 1 is converted to the operand's type before the
                        // addition or subtraction; the stack then holds the locating values and
                        // the new value.
                        instructions.Add(InstructionCode.LoadConstant, 1);
                        Conversions.GenerateInstructions(MiniCSharpCompiler.CurrentCompiler.TypeTable.GetType("int"), expression.Type.TypeDeclaration, instructions);
                        if (Operator == UnaryExpressionOperator.Increment)
                        {
                            instructions.Add(InstructionCode.Add);
                        }
                        else
                        {
                            instructions.Add(InstructionCode.Subtract);
                        }
                    }

                    if ((type & ExpressionInstructionsType.LoadValue) != 0)
                    {
                        // Save a duplicate in local variable in order to have a
                        // valid value for LoadValue.
                        if (!(expression is SimpleNameExpressionNode) ||
                            !(((SimpleNameExpressionNode)expression).Declaration is ILocalDeclaration))
                        {
                            // Reached for any operand other than a simple name bound to a local; a
                            // copy of the new value is saved in a temporary before the store
                            // consumes it. A local is simply reloaded after the store instead.
                            instructions.Add(InstructionCode.Duplicate);
                            tmpVariable = new TempVariable();
                            instructions.FunctionMember.AddLocalVariable(tmpVariable);
                            tmpVariable.GenerateInstructions(instructions, ExpressionInstructionsType.StoreValue);
                        }
                    }

                    // Store new value.
                    expression.GenerateInstructions(instructions, ExpressionInstructionsType.StoreValue);

                    // Load value of expression.
                    if ((type & ExpressionInstructionsType.LoadValue) != 0)
                    {
                        if (tmpVariable != null)
                        {
                            // Either path yields the new value, so ++x with x equal to 5 yields 6.
                            tmpVariable.GenerateInstructions(instructions, ExpressionInstructionsType.LoadValue);
                        }
                        else
                        {
                            expression.GenerateInstructions(instructions, ExpressionInstructionsType.LoadValue);
                        }
                    }
                    break;

                default:
                    if ((type & ExpressionInstructionsType.Basic) != 0)
                    {
                        // A folded constant replaces both the operand evaluation and the operator.
                        if (constantValue != null)
                        {
                            constantValue.GenerateInstructions(
                                instructions,
                                ExpressionInstructionsType.Basic | ExpressionInstructionsType.LoadValue);
                        }
                        else
                        {
                            // Used when no constant was folded, including constant operands that
                            // failed the conversion check during analysis.
                            expression.GenerateInstructions(
                                instructions,
                                ExpressionInstructionsType.Basic | ExpressionInstructionsType.LoadValue);

                            // Convert operand to operand type.
                            Conversions.GenerateInstructions(expression,
                                operation.FormalParameters[0].Type.TypeDeclaration, instructions);

                            // Generate code for unary operation.
                            operation.GenerateInstructions(instructions);
                        }
                    }

                    // Pop unnecessary value from evaluation stack.
                    if ((type & ExpressionInstructionsType.LoadValue) == 0)
                    {
                        // Without LoadValue the result is discarded.
                        instructions.Add(InstructionCode.Pop);
                    }
                    break;
            }
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Builds a one-argument list from the operand and fetches the predefined operators for
        /// this operator kind. It analyzes their declarations so their parameter types are known
        /// before overload resolution. Returns null when the kind has no predefined operators.
        /// </summary>
        private IList<IOverloadable> GetListOfApplicableOperators()
        {
            IList<ArgumentNode> arguments;
            IList<IOverloadable> operators;

            arguments = new List<ArgumentNode>();
            arguments.Add(new ArgumentNode(ParameterModifier.None, Expression));

            operators = PredefinedOperators.GetUnaryOperators(Operator);

            if (operators == null)
            {
                return null;
            }

            foreach (Operator op in operators)
            {
                op.AnalyzeDeclaration();
            }

            return MiniCSharpSematicRules.OverloadResolution(operators, arguments);
        }

        #endregion Private Methods

    }
}
