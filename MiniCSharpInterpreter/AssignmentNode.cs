/*
 * Analyzes and emits code for simple and compound assignments such as x = e or x += e. Analysis
 * checks both operands, then checks that the target can be assigned, and marks locals definitely
 * assigned on simple stores. For compound forms it picks a predefined binary operator by overload
 * resolution and keeps it in compoundOperator. GenerateInstructions depends on that analysis
 * having run, because the compound branch reads compoundOperator and its parameter types. The
 * expression takes the target's type. When a result is requested, the value left on the stack is
 * the stored value after conversion.
 */
using System;
using System.Collections.Generic;

namespace MiniCSharpInterpreter
{
    class AssignmentNode : ExpressionNode
    {
        /// <summary>
        /// Simple means a plain '='. Every other value is a compound form, which
        /// GetBinaryOperatorTo maps to a binary operator.
        /// </summary>
        AssignmentOperator assignmentOperator;
        ExpressionNode left, right;
        /// <summary>
        /// Set only while analyzing a compound assignment, from the first overload-resolution
        /// result. It stays null for simple assignments, and the compound branch of
        /// GenerateInstructions needs it set.
        /// </summary>
        BinaryOperator compoundOperator;

        public AssignmentNode(AssignmentOperator assignmentOperator, ExpressionNode left, ExpressionNode right)
        {
            this.assignmentOperator = assignmentOperator;
            this.left = left;
            this.right = right;
        }

        public AssignmentOperator Operator
        {
            get { return assignmentOperator; }
        }

        public ExpressionNode LeftExpression
        {
            get { return left; }
        }

        public ExpressionNode RightExpression
        {
            get { return right; }
        }

        public override bool IsStatementExpression
        {
            get { return true; }
        }

        public override void AnalyzeExecutableCode(TypeMemberDeclarationNode containingMember, SymbolTable containingDeclarationSpace)
        {
            TypeDeclarationNode typeDeclaration = null;

            // An assignment expression denotes a value, not a variable, so it cannot itself be the
            // target of another assignment.
            Classification = ExpressionClassification.Value;

            // Only a plain store leaves the target unread. Compound forms read the old value
            // first, so this call is skipped for them.
            if(assignmentOperator == AssignmentOperator.Simple)
                left.SetObtainingValue(false);

            left.AnalyzeExecutableCode(containingMember, containingDeclarationSpace);
            right.AnalyzeExecutableCode(containingMember, containingDeclarationSpace);

            // If either operand has errors, the checks below are skipped, since they read the
            // operands' types and classifications.
            if (LeftExpression.Erroneous || RightExpression.Erroneous)
            {
                erroneous = true;
                return;
            }

            switch (left.Classification)
            {
                case ExpressionClassification.Value:
                    AddError(left.Position, CompilerErrorCode.LeftHandSideOfAnAssignmentMustBeAVariablePropertyOrElementAccess);
                    break;

                case ExpressionClassification.Variable:
                    {
                        // This branch treats the target as a NameAccessNode and asks whether its
                        // declaration is a local.
                        ILocalDeclaration declaration = (((NameAccessNode)left).Declaration) as ILocalDeclaration;

                        // Only a simple store makes a local definitely assigned. For x += 1, x is
                        // read first, so its state is unchanged and control falls to the field
                        // check, where the cast gives null for a local.
                        if (declaration != null && assignmentOperator == AssignmentOperator.Simple)
                        {
                            declaration.DefiniteAssignmentState = DefiniteAssignmentState.Assigned;
                        }
                        else
                        {
                            FieldDeclarationNode fieldDeclaration = ((NameAccessNode)left).Declaration as FieldDeclarationNode;

                            // A readonly field may be assigned only where IsReadOnlyIn allows it
                            // for the containing member. Otherwise the Static modifier picks the
                            // static or instance form of the error.
                            if (fieldDeclaration != null && fieldDeclaration.IsReadOnlyIn(containingMember))
                            {
                                if (fieldDeclaration.OtherModifiers.Contains(TypeMemberModifier.Static))
                                    AddError(CompilerErrorCode.AStaticReadonlyFieldCannotBeAssignedTo);
                                else
                                    AddError(CompilerErrorCode.AReadonlyFieldCannotBeAssignedTo);

                                // Returning here skips the operator and conversion checks, the
                                // setting of the type and the base analysis.
                                return; 
                            }
                        }              
                    }
                    break;

                case ExpressionClassification.PropertyAccess:
                    PropertyDeclarationNode propertyDeclaration = ((NameAccessNode)left).Declaration as PropertyDeclarationNode;
                    // A property without a set accessor cannot be a target, whether the assignment
                    // is simple or compound.
                    if (propertyDeclaration.SetAccessor == null)
                        AddError(CompilerErrorCode.PropertyCannotBeAssignedTo, propertyDeclaration);
                    break;

                // Element access targets get no extra check at this point.
                case ExpressionClassification.ElementAccess:
                    break;
            }

            if (assignmentOperator != AssignmentOperator.Simple)
            {
                // For a compound form, the predefined operators for the matching binary operator
                // are resolved against (left, right), and the first applicable result is used.
                IList<IOverloadable> applicableOperators = GetListOfApplicableOperators();

                if (applicableOperators == null || applicableOperators.Count == 0)
                {
                    AddError(CompilerErrorCode.BinaryOperatorCannotBeApplied, ExpressionNode.OperatorToString(assignmentOperator), right.Type.Name, left.Type.Name);
                    return;
                }

                compoundOperator = (BinaryOperator)applicableOperators[0];
                compoundOperator.AnalyzeDeclaration();

                // The compound result is accepted when the operator's return type converts
                // implicitly to the target type. Failing that, an explicit conversion is enough
                // only if the right operand also converts implicitly to the target type, and
                // shifts skip that second check. For example, if the chosen operator returns int
                // and the target is byte, int to byte is explicit only, so the outcome rests on
                // whether right converts implicitly to byte.
                ConversionType c = Conversions.CanImplicitlyConvert(compoundOperator.ReturnType.TypeDeclaration, left.Type.TypeDeclaration);
                if (c == ConversionType.NotPossible)
                {
                    c = Conversions.CanExplicitlyConvert(compoundOperator.ReturnType.TypeDeclaration, left.Type.TypeDeclaration);
                    if (c == ConversionType.NotPossible)
                        AddError(CompilerErrorCode.CannotImplicitlyConvertTypes, compoundOperator.ReturnType.Name, left.Type.Name);
                    else if (Operator != AssignmentOperator.ShiftLeft && Operator != AssignmentOperator.ShiftRight && Conversions.CanImplicitlyConvert(right, left.Type.TypeDeclaration) == ConversionType.NotPossible)
                    {
                        AddError(CompilerErrorCode.CannotImplicitlyConvertTypes, right.Type.Name, left.Type.Name);
                    }
                }
            }
            else
            {
                // In the simple form, the right operand must convert implicitly to the target's
                // type. typeDeclaration is kept only to name the source type in the error.
                typeDeclaration = right.Type.TypeDeclaration;

                if (Conversions.CanImplicitlyConvert(right, left.Type.TypeDeclaration) == ConversionType.NotPossible)
                {
                    AddError(CompilerErrorCode.CannotImplicitlyConvertTypes, typeDeclaration.Name, left.Type.Name);
                }
            }

            // The assignment's type is the target's type, which matches the converted value that
            // code generation stores.
            type = left.Type;

            base.AnalyzeExecutableCode(containingMember, containingDeclarationSpace);
        }

        /// <summary>
        /// Get MOpList of applicable operators using MiniCSharpSemanticRules.OverloadResulution over list of Operators given by PredefinedOperators.GetBinaryOperators(...)
        /// </summary>
        private IList<IOverloadable> GetListOfApplicableOperators()
        {
            // The target is the first argument and the value the second, so overload resolution
            // sees the operands in source order.
            List<ArgumentNode> argumentList = new List<ArgumentNode>();
            argumentList.Add(new ArgumentNode(ParameterModifier.None, LeftExpression));
            argumentList.Add(new ArgumentNode(ParameterModifier.None, RightExpression));

            // Each candidate operator's declaration is analyzed before overload resolution
            // compares it with the arguments.
            BinaryOperator[] operators = PredefinedOperators.GetBinaryOperators(GetBinaryOperatorTo(Operator));
            foreach (Operator o in operators)
                o.AnalyzeDeclaration();

            return MiniCSharpSematicRules.OverloadResolution(operators, argumentList);
        }

        /// <summary>
        /// Maps a compound operator to its binary counterpart, for example And to BitwiseAnd. Any
        /// value not listed, including Simple, falls to Xor; this class passes only compound forms
        /// here.
        /// </summary>
        private static BinaryExpressionOperator GetBinaryOperatorTo(AssignmentOperator assignmentOperator)
        {
            switch (assignmentOperator)
            {
                case AssignmentOperator.And:
                    return BinaryExpressionOperator.BitwiseAnd;
                case AssignmentOperator.Devide:
                    return BinaryExpressionOperator.Devide;
                case AssignmentOperator.Minus:
                    return BinaryExpressionOperator.Minus;
                case AssignmentOperator.Multiply:
                    return BinaryExpressionOperator.Multiply;
                case AssignmentOperator.Or:
                    return BinaryExpressionOperator.BitwiseOr;
                case AssignmentOperator.Plus:
                    return BinaryExpressionOperator.Plus;
                case AssignmentOperator.Remainder:
                    return BinaryExpressionOperator.Remainder;
                case AssignmentOperator.ShiftLeft:
                    return BinaryExpressionOperator.ShiftLeft;
                case AssignmentOperator.ShiftRight:
                    return BinaryExpressionOperator.ShiftRight;
                default:
                    return BinaryExpressionOperator.Xor;
            }
        }

        /// <summary>
        /// The flags split the work. Basic emits the store itself, and LoadValue leaves the
        /// assignment's result on the stack. With both set, the store happens and the stored value
        /// also stays on the stack for an enclosing expression.
        /// </summary>
        public override void GenerateInstructions(InstructionSequence instructions, ExpressionInstructionsType type)
        {
            TempVariable returnValue = null;

            switch (assignmentOperator)
            {
                case AssignmentOperator.Simple:
                    if ((type & ExpressionInstructionsType.Basic) != 0)
                    {
                        // The target's location is pushed first, then the right value converted to
                        // the target type, so the store below finds both on the stack.
                        left.GenerateInstructions(instructions, ExpressionInstructionsType.Basic);
                        right.GenerateInstructions(instructions, ExpressionInstructionsType.Basic | ExpressionInstructionsType.LoadValue);
                        Conversions.GenerateInstructions(right, left.Type.TypeDeclaration, instructions);
                    }

                    if ((type & ExpressionInstructionsType.LoadValue) != 0)
                    {
                        SimpleNameExpressionNode simpleNameExpressionNode = left as SimpleNameExpressionNode;
                        // Non-local targets may evaluate their location again when loaded, so the
                        // value is duplicated and one copy kept in a temporary as the result. A
                        // local is simply loaded again after the store.
                        if (simpleNameExpressionNode == null || !(simpleNameExpressionNode.Declaration is ILocalDeclaration))
                        {
                            instructions.Add(InstructionCode.Duplicate);
                            returnValue = new TempVariable();
                            instructions.FunctionMember.AddLocalVariable(returnValue);
                            returnValue.GenerateInstructions(instructions, ExpressionInstructionsType.StoreValue);
                        }
                    }

                    if ((type & ExpressionInstructionsType.Basic) != 0)
                    {
                        // The store consumes the location and the remaining copy of the value.
                        left.GenerateInstructions(instructions, ExpressionInstructionsType.StoreValue);
                    }

                    if ((type & ExpressionInstructionsType.LoadValue) != 0)
                    {
                        // For non-local targets the result comes back from the temporary. A local
                        // target is simply read again after the store.
                        if (returnValue != null)
                            returnValue.GenerateInstructions(instructions, ExpressionInstructionsType.LoadValue);
                        else
                            left.GenerateInstructions(instructions, ExpressionInstructionsType.LoadValue);
                    }

                    break;

                default:
                    if ((type & ExpressionInstructionsType.Basic) != 0)
                    {
                        // In the compound form the target location is pushed only once. Its stack
                        // values are then duplicated, so one copy feeds the load of the old value
                        // and the other stays for the final store.
                        left.GenerateInstructions(instructions, ExpressionInstructionsType.Basic);

                        // The count depends on the kind of target and comes from
                        // GetDuplicateValuesCount. Zero means nothing is copied.
                        int duplicateValuesCount = ExpressionNode.GetDuplicateValuesCount(left);
                        if (duplicateValuesCount > 0)
                            instructions.Add(InstructionCode.Duplicate, duplicateValuesCount);

                        left.GenerateInstructions(instructions, ExpressionInstructionsType.LoadValue);

                        // The old value and the right operand are each converted to the chosen
                        // operator's parameter types. The operator then runs, and its result is
                        // converted back to the target's type before the store.
                        Conversions.GenerateInstructions(left, compoundOperator.FormalParameters[0].Type.TypeDeclaration, instructions);

                        right.GenerateInstructions(instructions, ExpressionInstructionsType.Basic | ExpressionInstructionsType.LoadValue);

                        Conversions.GenerateInstructions(right, compoundOperator.FormalParameters[1].Type.TypeDeclaration, instructions);
    
                        compoundOperator.GenerateInstructions(instructions); 

                        Conversions.GenerateInstructions(compoundOperator.ReturnType.TypeDeclaration, left.Type.TypeDeclaration, instructions);
                    }

                    if ((type & ExpressionInstructionsType.LoadValue) != 0)
                    {
                        SimpleNameExpressionNode simpleNameExpressionNode = left as SimpleNameExpressionNode;
                        if (simpleNameExpressionNode == null || !(simpleNameExpressionNode.Declaration is ILocalDeclaration))
                        {
                            // As in the simple form, the result for a non-local target is kept in
                            // a temporary before the store.
                            instructions.Add(InstructionCode.Duplicate);
                            returnValue = new TempVariable();
                            instructions.FunctionMember.AddLocalVariable(returnValue);
                            returnValue.GenerateInstructions(instructions, ExpressionInstructionsType.StoreValue);
                        }
                    }

                    // Stores the converted result into the target location pushed at the start of
                    // this branch.
                    left.GenerateInstructions(instructions, ExpressionInstructionsType.StoreValue);

                    if ((type & ExpressionInstructionsType.LoadValue) != 0)
                    {
                        if (returnValue != null)
                            returnValue.GenerateInstructions(instructions, ExpressionInstructionsType.LoadValue);
                        else
                            left.GenerateInstructions(instructions, ExpressionInstructionsType.LoadValue);
                    }

                    break;
            }
        }
    }
}
