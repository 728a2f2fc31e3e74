/*
 * Represents an array creation expression: it checks the expression during semantic analysis and
 * emits the instructions that build and fill the array. AnalyzeExecutableCode must run before
 * GenerateInstructions. It resolves the element type, turns constant size expressions into
 * per-dimension lengths and checks the nested initializer against those lengths. If that succeeds,
 * it replaces the size expressions with integer literals taken from the lengths.
 * GenerateInstructions then pushes one length per dimension and creates the array. When an
 * initializer exists, it stores each leaf value at its full index tuple through a temporary local
 * that holds the array reference.
 */
using System;
using System.Collections.Generic;

namespace MiniCSharpInterpreter
{
    /// <remarks>
    /// Expression types:
    /// 
    /// new type        [expression, ..., expression] [array-initializer]
    /// new type-name   [expression, ..., expression] [array-initializer]
    /// new placeholder [expression, ..., expression] [array-initializer]
    /// 
    /// Expression classifications:
    /// 
    /// new type       [expression, ..., expression]:    value
    /// new type-name  [expression, ..., expression]:    value
    /// new placeholder[expression, ..., expression]:    value
    /// </remarks>
    class ArrayCreationNode: ExpressionNode
    {
        #region Private Fields

        /// <summary>
        /// Size expressions, one per dimension; after a successful analysis with an initializer
        /// they are replaced by literal lengths.
        /// </summary>
        List<ExpressionNode> indexes;
        /// <summary>
        /// Nested lists of element expressions, one nesting level per dimension; null when no
        /// initializer was written.
        /// </summary>
        ListNode arrayInitializer;
        /// <summary>
        /// Element type of the array, set during analysis and used to check and convert every
        /// initializer value.
        /// </summary>
        TypeDeclarationNode elementType;

        #endregion Private Fields

        #region Constructors

        public ArrayCreationNode(ProgramNode type, ListNode indexes, ListNode arrayInitializer)
        {
            // The node's type is an array type built from the written type with a rank equal to
            // the number of size expressions, so new int[3, 4] gets rank 2.
            this.type = new TypeReferenceNode((TypeReferenceNode)type, indexes.Count);
            this.indexes = new List<ExpressionNode>();
            foreach (ExpressionNode expression in indexes)
            {
                this.indexes.Add(expression);
            }
            this.arrayInitializer = arrayInitializer;
        }

        /// <summary>
        /// Used when the rank is given without sizes, as in new int[,] {...}; the size list stays
        /// empty, so every length must come from the initializer during analysis.
        /// </summary>
        public ArrayCreationNode(ProgramNode type, int rankCount, ListNode arrayInitializer) :
            base((TypeReferenceNode)type)
        {
            this.type = new TypeReferenceNode((TypeReferenceNode)type, rankCount);
            indexes = new List<ExpressionNode>();
            this.arrayInitializer = arrayInitializer;
        }

        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// Returns the list of index expressions.
        /// </summary>
        public List<ExpressionNode> Indexes
        {
            get { return indexes; }
        }

        /// <summary>
        /// Returns the array initialier.
        /// </summary>
        public ListNode ArrayInitializer
        {
            get { return arrayInitializer; }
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
            Classification = ExpressionClassification.Value;

            base.AnalyzeExecutableCode(containingMember, containingDeclarationSpace);

            // The cast to ArrayDeclarationNode below relies on this check; a non-array type stops
            // analysis here.
            if (!Type.IsArray) erroneous = true;

            if (erroneous) return;

            elementType = ((ArrayDeclarationNode)type.TypeDeclaration).ElementType.TypeDeclaration;

            // One entry per dimension; -1 marks a length not yet known from a constant size or
            // from the initializer.
            int[] lengths = new int[type.RankCount];
            for (int i = 0; i < lengths.Length; i++)
            {
                lengths[i] = -1;
            }

            TypeDeclarationNode expectedType =
                MiniCSharpCompiler.CurrentCompiler.TypeTable.GetType("int");

            // Tracks the dimension of the current size expression, so lengths[position] stays
            // aligned even when an earlier expression was skipped by continue.
            int position = -1;
            foreach (ExpressionNode expression in indexes)
            {
                position++;
                expression.AnalyzeExecutableCode(containingMember, containingDeclarationSpace);
                if (expression.Erroneous)
                {
                    erroneous = true;
                    continue;
                }

                // Each size must convert implicitly to int.
                ConversionType conversion = Conversions.CanImplicitlyConvert(expression, expectedType);
                if (conversion == ConversionType.NotPossible)
                {
                    AddError(expression.Position, CompilerErrorCode.CannotImplicitlyConvertTypes, expression.Type, expectedType);
                    continue;
                }
                // With an initializer present, each size must be a compile-time constant so it can
                // be compared with the initializer's shape.
                if (arrayInitializer != null)
                {
                    if (conversion != ConversionType.Identity &&
                        conversion != ConversionType.Numeric &&
                        conversion != ConversionType.Enumeration &&
                        conversion != ConversionType.ConstantExpression)
                    {
                        AddError(expression.Position,
                            CompilerErrorCode.AConstantValueIsExpected,
                            this);
                    }
                    else if (expression.ConstantValue == null)
                    {
                        AddError(expression.Position,
                            CompilerErrorCode.AConstantValueIsExpected,
                            this);
                    }
                }

                if (expression.ConstantValue != null)
                {
                    // Constant sizes are converted to int at compile time; if the result is not an
                    // IntLiteralNode, the length stays -1 and the initializer decides it.
                    IntLiteralNode value = Conversions.CompileTimeConversion(
                        expression.ConstantValue, MiniCSharpCompiler.CurrentCompiler.TypeTable.GetType("int")) as IntLiteralNode;
                    if (value != null)
                    {
                        // new int[-1] is rejected here, while a length of 0 is accepted.
                        if (value.Value < 0)
                        {
                            AddError(expression.Position, CompilerErrorCode.CannotCreateAnArrayWithANegativeSize);
                        }
                        else lengths[position] = value.Value;
                    }
                }
            }

            if (arrayInitializer != null)
            {
                // Starts at dimension 0 with the lengths gathered from constant sizes.
                AnalyzeArrayInitializer(containingMember, containingDeclarationSpace, 
                    arrayInitializer, lengths, 0);

                if (!Erroneous)
                {
                    // Replace actual index expressions by index expressions
                    // obtained from initializer to avoid calculation of actual
                    // ones.
                    Indexes.Clear();
                    // Example: new int[,] {{1,2,3},{4,5,6}} leaves lengths as {2, 3}, so the size
                    // list becomes the literals 2 and 3 and generation pushes those instead of
                    // evaluating the written sizes.
                    foreach (int index in lengths)
                    {
                        IntLiteralNode indexNode = new IntLiteralNode(index);
                        indexNode.AnalyzeExecutableCode(containingMember, containingDeclarationSpace);
                        Indexes.Add(indexNode);
                    }
                }
            }
        }

        /// <summary>
        /// Walks one nesting level of the initializer. Levels before the last dimension must hold
        /// only lists, each of which recurses one level deeper. The last level holds element
        /// expressions, each analyzed and checked for implicit conversion to the element type. The
        /// first list finished at a level fixes that level's length, and every later list at that
        /// level must match it.
        /// </summary>
        private void AnalyzeArrayInitializer(TypeMemberDeclarationNode containingMember,
            SymbolTable containingDeclarationSpace, ListNode list, int[] lengths, int level)
        {
            bool goThroughLists = level < lengths.Length - 1;
            
            foreach (ProgramNode node in list) 
            {
                if (goThroughLists)
                {
                    ListNode listNode = node as ListNode;
                    if (listNode != null)
                    {
                        AnalyzeArrayInitializer(
                            containingMember, containingDeclarationSpace, 
                            listNode, lengths, level + 1);
                    }
                    else
                    {
                        AddError(node.Position, CompilerErrorCode.IncorrectlyStructuredArrayInitializer);
                    }
                }
                else
                {
                    ExpressionNode expressionNode = node as ExpressionNode;
                    if (expressionNode == null)
                    {
                        AddError(node.Position, CompilerErrorCode.IncorrectlyStructuredArrayInitializer);
                    }
                    else
                    {
                        expressionNode.AnalyzeExecutableCode(containingMember, containingDeclarationSpace);
                        if (expressionNode.Erroneous) erroneous = true;
                        if (!expressionNode.Erroneous &&
                            Conversions.CanImplicitlyConvert(expressionNode, elementType) == ConversionType.NotPossible)
                        {
                            AddError(node.Position, CompilerErrorCode.CannotImplicitlyConvertTypes, expressionNode.Type, elementType);
                        }
                    }
                }
            }

            // Example: for new int[2] {1, 2, 3} the constant size set lengths[0] to 2, the list
            // has 3 items, and an error follows; for new int[] {1, 2, 3} the -1 entry becomes 3.
            // Inner levels finish before outer ones, so in {{1,2},{3}} the first inner list sets
            // length 2 and the second one is reported.
            if (lengths[level] < 0)
            {
                lengths[level] = list.Count;
            }
            else if (list.Count != lengths[level])
            {
                AddError(list.Position, CompilerErrorCode.IncorrectlyStructuredArrayInitializer);
            }
        }

        public override void GenerateInstructions(InstructionSequence instructions, ExpressionInstructionsType type)
        {
            if ((type & ExpressionInstructionsType.Basic) != 0)
            {
                // Each length is pushed as an int, one per dimension, before NewArray consumes
                // them.
                foreach (ExpressionNode index in Indexes)
                {
                    index.GenerateInstructions(instructions, ExpressionInstructionsType.Basic | ExpressionInstructionsType.LoadValue);
                    Conversions.GenerateInstructions(index,
                        MiniCSharpCompiler.CurrentCompiler.TypeTable.GetType("int"), instructions);
                }
                instructions.Add(InstructionCode.NewArray, Type.TypeDeclaration);

                if (arrayInitializer != null)
                {
                    // One copy of the array reference stays on the stack as the expression's
                    // value; the other goes to a temporary local that every element store reloads.
                    instructions.Add(InstructionCode.Duplicate, 1);
                    TempVariable tempVariable = new TempVariable();
                    instructions.FunctionMember.AddLocalVariable(tempVariable);
                    instructions.Add(InstructionCode.StoreLocal, tempVariable.Index);
                    
                    // The index buffer has one slot per dimension, since analysis left one literal
                    // per dimension in Indexes.
                    GenerateInstructionsForInitializer(0, new int[this.Indexes.Count], arrayInitializer, instructions, tempVariable.Index);
                }
            }

            // Without LoadValue the array reference left on the stack is discarded.
            if ((type & ExpressionInstructionsType.LoadValue) == 0)
            {
                instructions.Add(InstructionCode.Pop);
            }

            if ((type & ExpressionInstructionsType.StoreValue) != 0)
            {
                throw new BadlyAnalyzedException("Cannot store value to array creation expression");
            }
        }

        /// <summary>
        /// Fills the shared index buffer while walking the initializer: slot dimension gets the
        /// item's position in its list, and nested lists recurse into the next slot. For each leaf
        /// it pushes the array, every index and then the converted value. StoreElement receives
        /// dimension + 1, which at the deepest level equals the number of indices pushed. Example:
        /// the value 6 in {{1,2,3},{4,5,6}} is stored with indices 1 and 2.
        /// </summary>
        private void GenerateInstructionsForInitializer(int dimension,
            int[] indexes, ListNode initilializer, InstructionSequence instructions, int localNumber)
        {
            int i = 0;
            foreach (ProgramNode node in initilializer)
            {
                indexes[dimension] = i++;
                if (node is ListNode)
                {
                    GenerateInstructionsForInitializer(dimension + 1, indexes, (ListNode)node, instructions, localNumber);
                }
                else if (node is ExpressionNode)
                {
                    instructions.Add(InstructionCode.LoadLocal, localNumber);
                    
                    foreach (int index in indexes)
                    {
                        instructions.Add(InstructionCode.LoadConstant, index);
                    }
                    
                    ExpressionNode expression = (ExpressionNode)node;
                    expression.GenerateInstructions(instructions, ExpressionInstructionsType.Basic | ExpressionInstructionsType.LoadValue);
                    Conversions.GenerateInstructions(expression, elementType, instructions);
                    instructions.Add(InstructionCode.StoreElement, dimension + 1);
                }
            }
        }
        #endregion Public Methods

    }
}
