/*
 * Models a binary operator expression. Analysis runs the left operand, then the right, and tracks
 * definite assignment around && and || so that the right operand and later code see the right
 * states. It then picks an operator by overload resolution over the predefined operators and takes
 * the result type from it. When both operands are constants that convert suitably, it folds them
 * into a literal. Code generation relies on the chosen operator and the folded constant set during
 * analysis, so AnalyzeExecutableCode must run before GenerateInstructions.
 */
using System;
using System.Collections.Generic;

namespace MiniCSharpInterpreter
{
    /// <summary>
    /// Operators the node can carry; the value picks the predefined operator candidates and the
    /// operator text used in error messages.
    /// </summary>
    internal enum BinaryExpressionOperator
    {
        ConditionalOr,
        ConditionalAnd,
        BitwiseOr,
        BitwiseAnd,
        Xor,
        Equality,
        NonEquality,
        LessThan,
        GreaterThan,
        LessOrEqualThan,
        GreaterOrEqualThan,
        ShiftLeft,
        ShiftRight,
        Plus,
        Minus,
        Multiply,
        Devide,
        Remainder,
    }

    /// <summary>
    /// Signature of a compile-time operator body that turns two literal operands into one literal
    /// result.
    /// </summary>
    internal delegate LiteralNode BinaryOperatorCompileTimeImplementation(LiteralNode param1, LiteralNode param2);

    internal class BinaryOperatorExpressionNode : ExpressionNode
    {
        private BinaryExpressionOperator expressionOperator;
        private ExpressionNode left;
        private ExpressionNode right;

        /// <summary>
        /// Overload chosen in AnalyzeExecutableCode; it stays null if analysis stops early, so code
        /// generation needs a successful analysis.
        /// </summary>
        private BinaryOperator operation;

        /// <summary>
        /// Both operands are cast to ExpressionNode, so passing any other ProgramNode throws
        /// InvalidCastException here.
        /// </summary>
        public BinaryOperatorExpressionNode(BinaryExpressionOperator op, ProgramNode left, ProgramNode right)
        {
            expressionOperator = op;
            this.left = (ExpressionNode) left;
            this.right = (ExpressionNode) right;
        }

        public BinaryExpressionOperator Operator
        {
            get { return expressionOperator; }
        }

        public ExpressionNode Left
        {
            get { return left; }
        }

        public ExpressionNode Right
        {
            get { return right; }
        }

        #region Semantic Analysis

        public override void AnalyzeExecutableCode(TypeMemberDeclarationNode containingMember,
        SymbolTable containingDeclarationSpace)
        {
            Classification = ExpressionClassification.Value;

            // Null when the containing member is not a function member; definite-assignment
            // tracking is then skipped entirely.
            FunctionMemberNode containingFunctionMember = containingMember as FunctionMemberNode;

            left.AnalyzeExecutableCode(containingMember, containingDeclarationSpace);

            // Stops before the right operand is analysed, so an error in the left operand yields
            // no further errors for this node.
            if (left.Erroneous)
            {
                erroneous = true;
                return;
            }

            // One saved state per local, in the same order as LocalDeclarations, recorded before
            // the right operand changes them; filled only for && and ||.
            List<DefiniteAssignmentState> leftAssignment = null;
            if (containingFunctionMember != null)
            {
                if (expressionOperator == BinaryExpressionOperator.ConditionalAnd ||
                    expressionOperator == BinaryExpressionOperator.ConditionalOr)
                {
                    leftAssignment = new List<DefiniteAssignmentState>();

                    DefiniteAssignmentState short_circuit_assignment;


                    // Before the right operand is analysed, it only runs when the left operand did
                    // not short-circuit. For && that means the left was true, so a variable counts
                    // as assigned if it was assigned outright or assigned-after-true; for || the
                    // left was false, so assigned-after-false counts.
                    foreach (ILocalDeclaration item in containingFunctionMember.LocalDeclarations)
                    {
                        short_circuit_assignment =
                        (expressionOperator == BinaryExpressionOperator.ConditionalAnd) ?
                        DefiniteAssignmentState.AssignedAfterTrue : DefiniteAssignmentState.AssignedAfterFalse;
                        // The state before overwriting is kept so the merge after the right
                        // operand can combine both sides.
                        leftAssignment.Add(item.DefiniteAssignmentState);

                        if (item.DefiniteAssignmentState == DefiniteAssignmentState.Assigned ||
                        item.DefiniteAssignmentState == short_circuit_assignment)
                        {
                            // Example for &&: a local that is AssignedAfterTrue after the left
                            // operand counts as Assigned inside the right operand.
                            item.DefiniteAssignmentState = DefiniteAssignmentState.Assigned;
                        }
                        else
                        {
                            // Example for &&: a local that is only AssignedAfterFalse is
                            // NotAssigned inside the right operand, because the right operand
                            // never runs on that path.
                            item.DefiniteAssignmentState = DefiniteAssignmentState.NotAssigned;
                        }
                    }
                }
            }

            // Analysed after the states were narrowed, so reads in the right operand are checked
            // against the short-circuit-aware states.
            right.AnalyzeExecutableCode(containingMember, containingDeclarationSpace);
            if (right.Erroneous)
            {
                erroneous = true;
                return;
            }

            if (containingFunctionMember != null)
            {
                if (expressionOperator == BinaryExpressionOperator.ConditionalAnd ||
                expressionOperator == BinaryExpressionOperator.ConditionalOr)
                {
                    List<ILocalDeclaration> localVariables = containingFunctionMember.LocalDeclarations;

                    DefiniteAssignmentState normal;
                    DefiniteAssignmentState short_circuit;
                    if (expressionOperator == BinaryExpressionOperator.ConditionalAnd)
                    {
                        normal = DefiniteAssignmentState.AssignedAfterTrue;
                        short_circuit = DefiniteAssignmentState.AssignedAfterFalse;
                    }
                    else
                    {
                        normal = DefiniteAssignmentState.AssignedAfterFalse;
                        short_circuit = DefiniteAssignmentState.AssignedAfterTrue;
                    }

                    // leftAssignment[i] pairs with localVariables[i] by position, so the list must
                    // keep its count and order while the right operand is analysed. Example for
                    // &&: a local Assigned only in the right operand becomes AssignedAfterTrue. A
                    // local that is AssignedAfterFalse on the left and Assigned on the right
                    // becomes Assigned. If both sides are AssignedAfterFalse, it stays
                    // AssignedAfterFalse.
                    for (int i = 0; i < localVariables.Count; i++)
                    {
                        if (leftAssignment[i] == DefiniteAssignmentState.Assigned)
                        {
                            localVariables[i].DefiniteAssignmentState =
                            DefiniteAssignmentState.Assigned;
                        }
                        else if (localVariables[i].DefiniteAssignmentState == DefiniteAssignmentState.Assigned &&
                        leftAssignment[i] == short_circuit)
                        {
                            localVariables[i].DefiniteAssignmentState =
                            DefiniteAssignmentState.Assigned;
                        }
                        else if (localVariables[i].DefiniteAssignmentState == DefiniteAssignmentState.Assigned ||
                        localVariables[i].DefiniteAssignmentState == normal)
                        {
                            localVariables[i].DefiniteAssignmentState = normal;
                        }
                        else if (leftAssignment[i] == short_circuit &&
                        localVariables[i].DefiniteAssignmentState == short_circuit)
                        {
                            localVariables[i].DefiniteAssignmentState = short_circuit;
                        }
                        else
                        {
                            localVariables[i].DefiniteAssignmentState = DefiniteAssignmentState.NotAssigned;
                        }
                    }
                }
            }

            // An empty or null list means no predefined overload accepts these operand types.
            IList<IOverloadable> list_of_operators = GetListOfApplicableOperators();



            if (list_of_operators == null || list_of_operators.Count == 0)
            {
                AddError(CompilerErrorCode.BinaryOperatorCannotBeApplied,
                ExpressionNode.OperatorToString(expressionOperator),
                left.Type.Name, right.Type.Name);
                return;
            }

            // The first entry of the resolved list is used, cast to BinaryOperator.
            operation = (BinaryOperator) list_of_operators[0];
            // Declaration analysis makes ReturnType and FormalParameters usable below and in code
            // generation.
            operation.AnalyzeDeclaration();

            // The result type is set before the base analysis runs.
            type = operation.ReturnType;

            base.AnalyzeExecutableCode(containingMember, containingDeclarationSpace);



            // Folding is tried only when both operands are constants and both conversions allow it.
            if (Left.ConstantValue != null && Right.ConstantValue != null)
            {
                bool l_calc_constant = false;

                // Each operand is checked against the parameter type of the chosen overload,
                // because the folded value must match what the operator would receive at run time.
                ConversionType l_cot = Conversions.CanImplicitlyConvert(Left,
                operation.FormalParameters[0].Type.TypeDeclaration);
                ConversionType r_cot = Conversions.CanImplicitlyConvert(Right,
                operation.FormalParameters[1].Type.TypeDeclaration);

                // Only these conversion kinds allow folding. A reference conversion counts only
                // for the null literal, and any other kind leaves the flag false, so the
                // expression is computed at run time.
                switch (l_cot)
                {
                    case ConversionType.Identity:
                    case ConversionType.Numeric:
                    case ConversionType.Enumeration:
                    case ConversionType.ConstantExpression:
                        l_calc_constant = true;
                        break;
                    case ConversionType.Reference:
                        if (Left is NullLiteralNode)
                        {
                            l_calc_constant = true;
                        }
                        break;
                }

                bool r_calc_constant = false;
                switch (r_cot)
                {
                    case ConversionType.Identity:
                    case ConversionType.Numeric:
                    case ConversionType.Enumeration:
                    case ConversionType.ConstantExpression:
                        r_calc_constant = true;
                        break;
                    case ConversionType.Reference:
                        if (Right is NullLiteralNode)
                        {
                            r_calc_constant = true;
                        }
                        break;
                }

                if (l_calc_constant && r_calc_constant)
                {
                    // GetConstantValue analyses the folded literal, or reports the error and
                    // returns null.
                    constantValue = operation.GetConstantValue(Left, Right);
                }
            }


        }
        #endregion

        #region Code Generation

        /// <summary>
        /// Emits nothing unless LoadValue is requested.
        /// </summary>
        public override void GenerateInstructions(InstructionSequence instructions,
            ExpressionInstructionsType type)
        {
            if ((type & ExpressionInstructionsType.LoadValue) != 0)
            {
                // The folded literal replaces all operand and operator code.
                if (constantValue != null)
                {
                    constantValue.GenerateInstructions(instructions,
                        ExpressionInstructionsType.Basic |
                        ExpressionInstructionsType.LoadValue);
                }
                else
                {
                    InstructionLabel shortCircuitLabel, endLabel;
                    switch (expressionOperator)
                    {
                        // Emitted layout is: left, convert, BranchIfZeroOrNull to S, right,
                        // convert, Branch to E, S: load 0, E. Either path leaves one value, with 0
                        // standing for false.
                        case BinaryExpressionOperator.ConditionalAnd:
                            left.GenerateInstructions(instructions,
                                ExpressionInstructionsType.Basic |
                                ExpressionInstructionsType.LoadValue);
                            Conversions.GenerateInstructions(left,
                                operation.FormalParameters[0].Type.TypeDeclaration,
                                instructions);

                            shortCircuitLabel = instructions.CreateLabel();
                            instructions.Add(InstructionCode.BranchIfZeroOrNull, shortCircuitLabel);

                            right.GenerateInstructions(instructions,
                                ExpressionInstructionsType.Basic |
                                ExpressionInstructionsType.LoadValue);
                            Conversions.GenerateInstructions(right,
                                operation.FormalParameters[1].Type.TypeDeclaration,
                                instructions);

                            endLabel = instructions.CreateLabel();
                            instructions.Add(InstructionCode.Branch, endLabel);
                            instructions.PlaceLabel(shortCircuitLabel);
                            instructions.Add(InstructionCode.LoadConstant, (byte) 0);
                            instructions.PlaceLabel(endLabel);
                            break;

                        // Mirrors && with BranchIfNotZeroOrNull and a constant 1, so a true left
                        // operand skips the right operand.
                        case BinaryExpressionOperator.ConditionalOr:
                            left.GenerateInstructions(instructions,
                                ExpressionInstructionsType.Basic |
                                ExpressionInstructionsType.LoadValue);
                            Conversions.GenerateInstructions(left,
                                operation.FormalParameters[0].Type.TypeDeclaration,
                                instructions);

                            shortCircuitLabel = instructions.CreateLabel();
                            instructions.Add(InstructionCode.BranchIfNotZeroOrNull, shortCircuitLabel);

                            right.GenerateInstructions(instructions,
                                ExpressionInstructionsType.Basic |
                                ExpressionInstructionsType.LoadValue);
                            Conversions.GenerateInstructions(right,
                                operation.FormalParameters[1].Type.TypeDeclaration,
                                instructions);

                            endLabel = instructions.CreateLabel();
                            instructions.Add(InstructionCode.Branch, endLabel);
                            instructions.PlaceLabel(shortCircuitLabel);
                            instructions.Add(InstructionCode.LoadConstant, (byte) 1);
                            instructions.PlaceLabel(endLabel);
                            break;

                        // Strict operators evaluate left then right, convert each to its parameter
                        // type, and let the overload emit its own instruction.
                        default:
                            left.GenerateInstructions(instructions,
                                ExpressionInstructionsType.Basic |
                                ExpressionInstructionsType.LoadValue);
                            Conversions.GenerateInstructions(left,
                                operation.FormalParameters[0].Type.TypeDeclaration,
                                instructions);
                            right.GenerateInstructions(instructions,
                                ExpressionInstructionsType.Basic |
                                ExpressionInstructionsType.LoadValue);
                            Conversions.GenerateInstructions(right,
                                operation.FormalParameters[1].Type.TypeDeclaration,
                                instructions);
                            operation.GenerateInstructions(instructions);
                            break;
                    }
                }
            }
        }

        #endregion

        #region Utility Methods

        /// <summary>
        /// Wraps both operands as unmodified arguments and fetches the predefined candidates for
        /// this operator. It analyses each candidate's declaration so that parameter types exist,
        /// then returns the overload-resolution result, or null when no candidates are registered.
        /// </summary>
        private IList<IOverloadable> GetListOfApplicableOperators()
        {
            List<ArgumentNode> arguments = new List<ArgumentNode>();
            arguments.Add(new ArgumentNode(ParameterModifier.None, Left));
            arguments.Add(new ArgumentNode(ParameterModifier.None, Right));

            IList<IOverloadable> list_of_operators =
            PredefinedOperators.GetBinaryOperators(this.Operator);
            if (list_of_operators == null)
            {
                return null;
            }

            foreach (Operator item in list_of_operators)
            {
                item.AnalyzeDeclaration();
            }

            return MiniCSharpSematicRules.OverloadResolution(list_of_operators,
            arguments);
        }


        #endregion
    }
}
