/*
 * Handles a constructor initializer, the this(...) or base(...) call that runs before a
 * constructor's body. Analysis first checks each argument. It then resolves the arguments against
 * the constructors of the containing class, or of its base class, that are accessible from the
 * containing class, and keeps the single match in selectedConstructor. GenerateInstructions needs
 * that field set. It pushes argument slot 0, then the arguments converted to the parameter types,
 * then a params array when the expanded form applies, and finally calls the selected constructor.
 */
using System;
using System.Collections.Generic;

namespace MiniCSharpInterpreter
{
    class ConstructorInitializerNode : ProgramNode
    {
        /// <summary>
        /// This selects the containing class's own constructors; any other value selects the base
        /// class's constructors.
        /// </summary>
        public readonly ConstructorInitializerType Type;
        List<ArgumentNode> arguments;
        ConstructorDeclarationNode selectedConstructor;

        public ConstructorInitializerNode(ConstructorInitializerType type, ListNode arguments)
        {
            Type = type;
            this.arguments = new List<ArgumentNode>();

            // A missing argument list becomes an empty list, so later code never tests for null.
            if (arguments != null)
            {
                foreach (ArgumentNode argument in arguments)
                    this.arguments.Add(argument);
            }
        }

        public List<ArgumentNode> Arguments
        {
            get { return arguments; }
        }

        public void AnalyzeExecutableCode(ConstructorDeclarationNode containingMember, SymbolTable containingDeclarationSpace)
        {
            foreach (ArgumentNode argument in arguments)
            {
                argument.AnalyzeExecutableCode(containingMember, containingDeclarationSpace);

                if (argument.Erroneous)
                    erroneous = true;
            }

            // Any erroneous argument stops here, before overload resolution runs on unknown
            // argument types.
            if (erroneous)
                return;

            TypeDeclarationNode targetType = null;
            if (Type == ConstructorInitializerType.This)
                targetType = containingMember.TypeDeclaration;
            else
                targetType = containingMember.TypeDeclaration.BaseType.TypeDeclaration;

            IList<IOverloadable> list = MiniCSharpSematicRules.OverloadResolution(((ClassDeclarationNode)targetType).GetAccessibleConstructors(containingMember.TypeDeclaration), arguments);

            // No match, an ambiguous match and a static constructor are all reported as no
            // applicable overload.
            if (list.Count == 0 || list.Count > 1 || ((ConstructorDeclarationNode)list[0]).OtherModifiers.Contains(TypeMemberModifier.Static))
            {
                AddError(CompilerErrorCode.NoOverloadApplicable, targetType);
                return;
            }

            // The match is compared only with the containing constructor, so an initializer that
            // selects its own constructor is rejected.
            if (list[0] == containingMember)
            {
                AddError(CompilerErrorCode.ConstructorCannotCallItself, containingMember);
                return;
            }

            selectedConstructor = ((ConstructorDeclarationNode)list[0]);
        }

        public void GenerateInstructions(InstructionSequence instructions)
        {
            // Argument slot 0 is pushed before the explicit arguments, as the receiver of the
            // chained call.
            instructions.Add(InstructionCode.LoadArgument, 0);
            int parameterCount = selectedConstructor.FormalParameters.Count;

            // In params expanded form the last parameter is filled by a new array. For example,
            // 2 formal parameters and 4 arguments give 1 direct argument and an array of 3.
            bool expandedForm = MiniCSharpSematicRules.IsApplicable(selectedConstructor, arguments) == FunctionMemberApplicableType.ApplicableInExpandedForm;
            if (expandedForm)
                parameterCount--;

            for (int i = 0; i < parameterCount; i++)
            {
                arguments[i].GenerateInstructions(instructions);

                // Only plain arguments are converted to the parameter type. Arguments with any
                // other modifier are emitted without a conversion.
                if (arguments[i].Modifier == ParameterModifier.None)
                    Conversions.GenerateInstructions(arguments[i].Expression, selectedConstructor.FormalParameters[i].Type.TypeDeclaration, instructions);
            }

            if (expandedForm)
            {
                ArrayDeclarationNode type = (ArrayDeclarationNode)selectedConstructor.FormalParameters[parameterCount].Type.TypeDeclaration;

                instructions.Add(InstructionCode.LoadConstant, arguments.Count - parameterCount);

                instructions.Add(InstructionCode.NewArray, type);

                // The new array is kept in a temporary so it can be reloaded for each element
                // store and once more as the final argument.
                TempVariable arrayLocation = new TempVariable();
                instructions.FunctionMember.AddLocalVariable(arrayLocation);

                arrayLocation.GenerateInstructions(instructions, ExpressionInstructionsType.Basic | ExpressionInstructionsType.StoreValue);

                for (int i = parameterCount; i < arguments.Count; i++)
                {
                    // Each element store pushes the array, the index i - parameterCount and the
                    // argument converted to the element type. With 2 formal parameters and 4
                    // arguments, the indices are 0, 1 and 2.
                    arrayLocation.GenerateInstructions(instructions, ExpressionInstructionsType.Basic | ExpressionInstructionsType.LoadValue);
                    instructions.Add(InstructionCode.LoadConstant, (i - parameterCount));
                    arguments[i].GenerateInstructions(instructions);
                    Conversions.GenerateInstructions(arguments[i].Expression, type.ElementType.TypeDeclaration, instructions);
                    instructions.Add(InstructionCode.StoreElement, 1);
                }

                arrayLocation.GenerateInstructions(instructions, ExpressionInstructionsType.Basic | ExpressionInstructionsType.LoadValue);
            }

            // The call comes last, once the receiver and every argument are on the stack.
            instructions.Add(InstructionCode.Call, (FunctionMemberNode)selectedConstructor);
        }
    }
}
