/*
 * Analyzes and compiles an indexing expression such as a[i, j] or s[i]. Analysis checks the
 * indexed expression first and then picks a result type: the element type for an array, char for a
 * string, and an error for anything else. Every index is then analyzed and must convert implicitly
 * to int. Code generation pushes the target and the converted indexes under Basic. It then emits a
 * load-element instruction or a call to the string type's Char method under LoadValue, and
 * element-address or store-element instructions under LoadAddress and StoreValue.
 */
using System;
using System.Collections.Generic;

namespace MiniCSharpInterpreter
{
    class ArrayElementAccessNode : ExpressionNode
    {
        private ExpressionNode expression;

        private List<ExpressionNode> indexes;

        /// <summary>
        /// Each item of indices must be an ExpressionNode, because the foreach casts every element
        /// while copying it into the new list.
        /// </summary>
        public ArrayElementAccessNode(ProgramNode expression, ListNode indices)
        {
            this.expression = (ExpressionNode)expression;
            indexes = new List<ExpressionNode>();
            foreach (ExpressionNode index in indices)
            {
                this.indexes.Add(index);
            }
        }

        public ExpressionNode Expression { get { return expression; } }

        public List<ExpressionNode> Indexes { get { return indexes; } }

        public override void AnalyzeExecutableCode(TypeMemberDeclarationNode containingMember, SymbolTable containingDeclarationSpace)
        {
            expression.AnalyzeExecutableCode(containingMember, containingDeclarationSpace);
            // When the target is erroneous, no result type is chosen, but the indexes below are
            // still analyzed, so their errors are still reported.
            if (expression.Erroneous) erroneous = true;
            else
            {
                if (expression.Type.IsArray)
                {
                    ArrayDeclarationNode arrayType = (ArrayDeclarationNode)expression.Type.TypeDeclaration;
                    type = arrayType.ElementType;
                    base.AnalyzeExecutableCode(containingMember, containingDeclarationSpace);
                    // The rank is checked only when at least one index is present. For example,
                    // indexing a rank-2 array as a[1] reports WrongNumberOfIndices with 2.
                    if (indexes.Count > 0 && arrayType.Rank != indexes.Count) AddError(CompilerErrorCode.WrongNumberOfIndices, arrayType.Rank);
                    Classification = ExpressionClassification.ElementAccess;
                }
                else if (expression.Type.TypeDeclaration.Name == "string")
                {
                    type = new TypeReferenceNode("char");
                    base.AnalyzeExecutableCode(containingMember, containingDeclarationSpace);
                    if (indexes.Count != 1) AddError(CompilerErrorCode.WrongNumberOfIndices, 1);
                    // A string character is classified as a plain value, unlike an array element,
                    // which is classified as ElementAccess.
                    Classification = ExpressionClassification.Value;
                }
                else { AddError(CompilerErrorCode.CannotApplyIndexing, expression.Type); base.AnalyzeExecutableCode(containingMember, containingDeclarationSpace); }
            }
			// The int type is analyzed first so that its TypeDeclaration is set before each
			// index's implicit conversion is checked against it.
			TypeReferenceNode integerIntType = new TypeReferenceNode("int"); integerIntType.AnalyzeType();
            foreach (ExpressionNode index in indexes)
            {
                index.AnalyzeExecutableCode(containingMember, containingDeclarationSpace);
                // Each index is checked on its own, so every index that is erroneous or not
                // convertible is found, not just the first one.
                if (index.Erroneous) erroneous = true;
                else if (Conversions.CanImplicitlyConvert(index, integerIntType.TypeDeclaration) == ConversionType.NotPossible)
                    AddError(index.Position, CompilerErrorCode.CannotImplicitlyConvertTypes, index.Type, integerIntType);
            }

        }

        public override void GenerateInstructions(InstructionSequence instructions, ExpressionInstructionsType type)
        {
            if ((type & ExpressionInstructionsType.Basic) != 0)
            {
                // The target is pushed first and then each index in source order, so the element
                // instructions find the indexes above the array or string.
                expression.GenerateInstructions(instructions, ExpressionInstructionsType.Basic
                        | ExpressionInstructionsType.LoadValue);

                foreach (ExpressionNode indexNode in Indexes)
                {
                    indexNode.GenerateInstructions(instructions, ExpressionInstructionsType.Basic
                        | ExpressionInstructionsType.LoadValue);
					// Each index is converted to int right after it is pushed and before the next
					// index is pushed.
					Conversions.GenerateInstructions(indexNode, MiniCSharpCompiler.CurrentCompiler.TypeTable.GetType("int"), instructions);
                }
            }

            if ((type & ExpressionInstructionsType.LoadValue) != 0)
            {
                // LoadElement takes the number of indexes as its operand.
                if (expression.Type.IsArray)
                    instructions.Add(InstructionCode.LoadElement, Indexes.Count);
                else if (expression.Type.TypeDeclaration.Name == "string")
                {
                    // For a string, the character is read by calling the first method in the
                    // string type's "Char" group, with the string and the index already pushed.
                    MethodGroupNode mg = (MethodGroupNode)expression.Type.TypeDeclaration.MemberLookup("Char", null);
                    instructions.Add(InstructionCode.Call, mg.Methods[0]);
                }
            }
            // The address and store instructions take no account of the target's type and carry
            // the index count, as LoadElement does.
            if ((type & ExpressionInstructionsType.LoadAddress) != 0)
                instructions.Add(InstructionCode.LoadElementAddress, Indexes.Count);
            
            if ((type & ExpressionInstructionsType.StoreValue) != 0)
                instructions.Add(InstructionCode.StoreElement, Indexes.Count);
        }
    }
}
