/*
 * Represents the postfix increment and decrement expressions. Analysis checks that the operand can
 * be written, picks a predefined unary operator by overload resolution and takes its return type
 * as the node's type. Generation performs a read, add-or-subtract-one, write sequence on the
 * operand. When the value is wanted, it yields the operand's value from before the change, kept in
 * a temporary local.
 */
using System;
using System.Collections.Generic;


namespace MiniCSharpInterpreter
{
    /// <remarks>
    /// Expression types:
    /// 
    /// expression ++
    /// expression --
    /// 
    /// Expression classifications:
    /// 
    /// expression ++:    value
    /// expression --:    value
    /// </remarks>
    class PostfixOperatorExpressionNode: ExpressionNode
    {
        #region Private Fields

        UnaryExpressionOperator expressionOperator;
        ExpressionNode expression;
        /// <summary>
        /// Operator chosen by overload resolution; assigned only when analysis finds an applicable
        /// operator.
        /// </summary>
        UnaryOperator operation;

        #endregion Private Fields

        #region Constructors

        /// <summary>
        /// Starts with the operand's type; analysis replaces it with the chosen operator's return
        /// type.
        /// </summary>
        public PostfixOperatorExpressionNode(UnaryExpressionOperator op, ProgramNode expression) :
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

            // Only writable operands are accepted. A plain value is an error, and a local becomes
            // definitely assigned. A field that is read-only in the containing member is an error,
            // and so is a property without a set accessor.
            switch (expression.Classification)
            {
                case ExpressionClassification.Value:
                    AddError(
                        expression.Position,
                        CompilerErrorCode.LeftHandSideOfAnAssignmentMustBeAVariablePropertyOrElementAccess);
                    break;

                case ExpressionClassification.Variable:
                    ILocalDeclaration localDeclaration = ((NameAccessNode)expression).Declaration as ILocalDeclaration;
                    if (localDeclaration != null)
                    {
                        // The postfix operator writes the local, so later reads of it count as
                        // assigned.
                        localDeclaration.DefiniteAssignmentState = DefiniteAssignmentState.Assigned;
                    }
                    else
                    {
                        FieldDeclarationNode fieldDeclaration = ((NameAccessNode)expression).Declaration as FieldDeclarationNode;
                        if (fieldDeclaration != null && fieldDeclaration.IsReadOnlyIn(containingMember))
                        {
                            // Static and instance read-only fields get separate error codes.
                            if (fieldDeclaration.OtherModifiers.Contains(TypeMemberModifier.Static))
                            {
                                AddError(CompilerErrorCode.AStaticReadonlyFieldCannotBeAssignedTo);
                            }
                            else
                            {
                                AddError(CompilerErrorCode.AReadonlyFieldCannotBeAssignedTo);
                            }
                        }
                    }
                    break;

                case ExpressionClassification.PropertyAccess:
                    PropertyDeclarationNode propertyDeclaration = ((NameAccessNode)expression).Declaration as PropertyDeclarationNode;
                    if (propertyDeclaration.SetAccessor == null)
                    {
                        AddError(CompilerErrorCode.PropertyCannotBeAssignedTo, propertyDeclaration);
                    }
                    break;
            }

            IList<IOverloadable> applicableOperators = GetListOfApplicableOperators();

            // No predefined operator accepts the operand's type; analysis stops with the node
            // still carrying its initial type.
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

            // Base analysis runs only after the type is set to the operator's return type.
            base.AnalyzeExecutableCode(containingMember, containingDeclarationSpace);
        }

        /// <summary>
        /// Builds a one-argument list from the operand and fetches the predefined operators for
        /// this operator kind. It analyzes their declarations so their parameter types are known
        /// before overload resolution chooses among them. Returns null when no predefined operators
        /// exist for the kind.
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

        public override void GenerateInstructions(InstructionSequence instructions, ExpressionInstructionsType type)
        {
            TempVariable tempVariable = null;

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
                        // Copies those locating values so the load below consumes one set and the
                        // final store the other; a count of 0 means there is nothing to copy.
                        if (count > 0) instructions.Add(InstructionCode.Duplicate, count);

                        expression.GenerateInstructions(instructions, ExpressionInstructionsType.LoadValue);
                    }

                    if ((type & ExpressionInstructionsType.LoadValue) != 0)
                    {
                        // Duplicate to be used as value of expression.
                        instructions.Add(InstructionCode.Duplicate);

                        // Save value in local variable in order to have a
                        // valid value for LoadValue.
                        tempVariable = new TempVariable();
                        // The stack now holds the old value twice: one copy goes into the
                        // temporary as the result, and the other is changed below.
                        instructions.FunctionMember.AddLocalVariable(tempVariable);
                        tempVariable.GenerateInstructions(instructions, ExpressionInstructionsType.StoreValue);
                    }

                    if ((type & ExpressionInstructionsType.Basic) != 0)
                    {
                        // The constant 1 is an int and is converted to the operand's type before
                        // the addition or subtraction, so both stack values have the same type.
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
            
                    // Store new value.
                    expression.GenerateInstructions(instructions, ExpressionInstructionsType.StoreValue);

                    // Load value of expression.
                    if ((type & ExpressionInstructionsType.LoadValue) != 0)
                    {
                        // Pushes the saved old value, so x++ with x equal to 5 yields 5 while x
                        // becomes 6.
                        tempVariable.GenerateInstructions(instructions, ExpressionInstructionsType.LoadValue);
                    }
                    break;
            }
        }

        #endregion Public Methods
    }
}
