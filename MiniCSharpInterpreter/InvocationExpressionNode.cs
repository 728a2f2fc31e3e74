/*
 * Analyzes a method call and generates code for it. Analysis resolves the called name, analyzes
 * each argument, and picks one overload. It then checks static versus instance access and decides
 * between virtual and direct dispatch, using direct dispatch with the base implementation for base
 * calls. Finally, it marks locals passed as out as assigned. Generation relies on the
 * selectedMethod and virtualCall state that analysis leaves behind: it pushes the receiver and the
 * converted arguments, packs any params arguments into a new array, emits the call, and pops a
 * result the caller does not use.
 */
using System;
using System.Collections.Generic;

namespace MiniCSharpInterpreter
{
    internal class InvocationExpressionNode : ExpressionNode
    {
        List<ArgumentNode> arguments;
        NameAccessNode memberAccess;
        /// <summary>
        /// Set only by a successful overload resolution. GenerateInstructions dereferences it, so
        /// analysis has to succeed first.
        /// </summary>
        MethodDeclarationNode selectedMethod;
        /// <summary>
        /// When true, the call is emitted as CallVirtual; base calls always clear it.
        /// </summary>
        bool virtualCall;

        public InvocationExpressionNode(NameAccessNode memberAccess, ListNode arguments)
        {
            this.memberAccess = memberAccess;
            this.arguments = new List<ArgumentNode>();

            // A null argument list leaves an empty list, so a call with no arguments needs no
            // special case.
            if (arguments != null)
                foreach (ArgumentNode argument in arguments)
                    this.arguments.Add(argument);
        }

        public MethodDeclarationNode SelectedMethod
        {
            get { return selectedMethod; }
        }

        public List<ArgumentNode> Arguments
        {
            get { return arguments; }
        }

        public override bool IsStatementExpression
        {
            get
            {
                return true;
            }
        }

        public override void AnalyzeExecutableCode(TypeMemberDeclarationNode containingMember, SymbolTable containingDeclarationSpace)
        {
            // SetMustBeFinal(false) is called before analysis, so the name is analyzed with that
            // setting in place.
            memberAccess.SetMustBeFinal(false);
            memberAccess.AnalyzeExecutableCode(containingMember, containingDeclarationSpace);

            if (memberAccess.Erroneous)
                erroneous = true;

            // Every argument is analyzed even when the member access failed, so errors inside the
            // arguments are still reported.
            foreach (ArgumentNode argument in arguments)
            {
                argument.AnalyzeExecutableCode(containingMember, containingDeclarationSpace);

                if (argument.Erroneous)
                    erroneous = true;
            }

            if (erroneous)
                return;

            if (memberAccess.Declaration.DeclarationType == DeclarationType.MethodGroup)
            {
                IList<IOverloadable> methods = MiniCSharpSematicRules.OverloadResolution(
                    ((MethodGroupNode)memberAccess.Declaration).Methods.ToArray(),
                    this.arguments);


                // Zero candidates and several candidates both report NoOverloadApplicable with the
                // group's name.
                if (methods.Count == 0 || methods.Count > 1)
                {
                    AddError(CompilerErrorCode.NoOverloadApplicable, ((MethodGroupNode)memberAccess.Declaration).Name);
                    return;
                }

                selectedMethod = (MethodDeclarationNode)methods[0];

                // Whether a receiver was supplied is judged by classification: a type name must go
                // with a static method, and anything else with an instance method.
                if (selectedMethod.OtherModifiers.Contains(TypeMemberModifier.Static))
                {
                    if (memberAccess.InstanceOrType.Classification != ExpressionClassification.Type)
                        AddError(CompilerErrorCode.StaticMemberCannotBeAccessedWithInstance, selectedMethod);
                }
                else
                {
                    if (memberAccess.InstanceOrType.Classification == ExpressionClassification.Type)
                        AddError(CompilerErrorCode.AnObjectReferenceIsRequiredForNonstaticMember, selectedMethod);
                }

                if (selectedMethod.OtherModifiers.Contains(TypeMemberModifier.Virtual) || selectedMethod.OtherModifiers.Contains(TypeMemberModifier.Abstract))
                    virtualCall = true;

                // A call through base is dispatched directly. If the chosen method has a
                // virtual-table slot, it is swapped for the entry in that slot of the base type's
                // table, so the base implementation runs even if the overload resolved to an
                // override.
                if (memberAccess.InstanceOrType is BaseAccessExpressionNode)
                {
                    virtualCall = false;
                    if (selectedMethod.VirtualMemberTableIndex >= 0)
                        selectedMethod = (MethodDeclarationNode)((BaseAccessExpressionNode)memberAccess.InstanceOrType).Type.TypeDeclaration.VirtualFunctionMemberTable[selectedMethod.VirtualMemberTableIndex];
                    if (selectedMethod.OtherModifiers.Contains(TypeMemberModifier.Abstract))
                        AddError(CompilerErrorCode.CannotCallAnAbstractBaseMember, selectedMethod);
                }

                // Classification and type are set before the base analysis call, so that call sees
                // the call's result type.
                Classification = ExpressionClassification.Value;
                type = selectedMethod.Type;

                base.AnalyzeExecutableCode(containingMember, containingDeclarationSpace);
            }
            else
               AddError(CompilerErrorCode.NameDenotesSomethingWhereSomethingElseWasExpected, memberAccess.Declaration, DeclarationTypeToString(memberAccess.Declaration.DeclarationType), "method");


            // Once the call completes, a local passed as out counts as definitely assigned. Only
            // plain names of locals are affected. This loop is skipped when analysis returned
            // early on an error.
            foreach (ArgumentNode argument in arguments)
                if (!argument.Erroneous)
                    if (argument.Modifier == ParameterModifier.Out)
                    {
                        NameAccessNode nameAccess = argument.Expression as NameAccessNode;

                        if (nameAccess != null)
                        {
                            ILocalDeclaration local = nameAccess.Declaration as ILocalDeclaration;

                            if (local != null)
                                local.DefiniteAssignmentState = DefiniteAssignmentState.Assigned;
                        }
                    }

        }

        public override void GenerateInstructions(InstructionSequence instructions, ExpressionInstructionsType type)
        {
            if ((type & ExpressionInstructionsType.Basic) != 0)
            {
                // A static call through a type name pushes no receiver. An instance receiver is
                // converted to selectedMethod.TypeDeclaration before the arguments are pushed.
                if (memberAccess.InstanceOrType != null && memberAccess.InstanceOrType.Classification != ExpressionClassification.Type)
                {
                    memberAccess.InstanceOrType.GenerateInstructions(instructions, ExpressionInstructionsType.Basic | ExpressionInstructionsType.LoadValue);
                    Conversions.GenerateInstructions(memberAccess.InstanceOrType, selectedMethod.TypeDeclaration, instructions);
                }

                int methodParameterCount = selectedMethod.FormalParameters.Count;

                // Expanded form means the last formal parameter is a params array, so only the
                // first count − 1 arguments are passed directly. Example: f(int a, params int[]
                // rest) called as f(1, 2, 3) pushes 1, then builds an array of length 2 holding 2
                // and 3 at indices 0 and 1.
                FunctionMemberApplicableType applicableType = MiniCSharpSematicRules.IsApplicable(selectedMethod, this.arguments);

                if (applicableType == FunctionMemberApplicableType.ApplicableInExpandedForm)
                    methodParameterCount--;

                for (int i = 0; i < methodParameterCount; i++)
                {
                    arguments[i].GenerateInstructions(instructions);

                    // Ref and out arguments push an address, so only plain arguments are converted
                    // to the parameter type.
                    if (arguments[i].Modifier == ParameterModifier.None)
                        Conversions.GenerateInstructions(arguments[i].Expression, selectedMethod.FormalParameters[i].Type.TypeDeclaration, instructions);
                }

                // Extra arguments are packed into a new array of the params type; zero extra
                // arguments produce an empty array.
                if (applicableType == FunctionMemberApplicableType.ApplicableInExpandedForm)
                {
                    ArrayDeclarationNode variableParameter = (ArrayDeclarationNode)selectedMethod.FormalParameters[methodParameterCount].Type.TypeDeclaration;

                    instructions.Add(InstructionCode.LoadConstant, (arguments.Count - methodParameterCount));
                    instructions.Add(InstructionCode.NewArray, variableParameter);
                    // The new array is kept in a temporary local, which is reloaded before each
                    // element store and once more at the end to pass it as the last argument.
                    TempVariable temp = new TempVariable();
                    instructions.FunctionMember.AddLocalVariable(temp);
                    temp.GenerateInstructions(instructions, ExpressionInstructionsType.Basic | ExpressionInstructionsType.StoreValue);

                    for (int i = methodParameterCount; i < arguments.Count; i++)
                    {
                        temp.GenerateInstructions(instructions, ExpressionInstructionsType.Basic | ExpressionInstructionsType.LoadValue);
                        instructions.Add(InstructionCode.LoadConstant, (i - methodParameterCount));
                        arguments[i].GenerateInstructions(instructions);
                        Conversions.GenerateInstructions(arguments[i].Expression, variableParameter.ElementType.TypeDeclaration, instructions);
                        instructions.Add(InstructionCode.StoreElement, 1); // rank
                    }

                    temp.GenerateInstructions(instructions, ExpressionInstructionsType.Basic | ExpressionInstructionsType.LoadValue);
                }
                
                if (virtualCall)
                    instructions.Add(InstructionCode.CallVirtual, selectedMethod);
                else
                    instructions.Add(InstructionCode.Call, selectedMethod);
            }

            // If the caller does not want the value and the method returns something, the result
            // is popped off the stack; a void method leaves nothing to pop.
            if ((type & ExpressionInstructionsType.LoadValue) == 0
                && selectedMethod.Type.TypeDeclaration != MiniCSharpCompiler.CurrentCompiler.TypeTable.GetType("void"))
                instructions.Add(InstructionCode.Pop);
        }

        /// <summary>
        /// Gives the word used in the NameDenotesSomethingWhereSomethingElseWasExpected message.
        /// Field and enum member both read "field", and any value not listed gives an empty string.
        /// </summary>
        static string DeclarationTypeToString(DeclarationType decl)
        {
            switch (decl)
            {
                case DeclarationType.Constant: return "constant";
                case DeclarationType.Constructor: return "constructor";
                case DeclarationType.Type: return "type";
                case DeclarationType.EnumMember: return "field";
                case DeclarationType.Field: return "field";
                case DeclarationType.FormalParameter: return "parameter";
                case DeclarationType.LocalConstant: return "constant";
                case DeclarationType.LocalVariable: return "variable";
                case DeclarationType.Method: return "method";
                case DeclarationType.MethodGroup: return "method";
                case DeclarationType.Property: return "method";
            }
            return "";
        }
    }
}
