/*
 * Analyzes and compiles a switch statement. Analysis opens one scope for the whole switch and
 * checks that the governing expression is a byte, short, int, long, char, string or enum value. It
 * then checks every label and analyzes each section's statements from the definite-assignment
 * state taken before the sections, reporting fall-through off any section's end. SetBreakUsed
 * records breaks, and breakUsed feeds the end point reachability. Code generation stores the
 * governing value in a temporary and emits an equality test and branch for each case label in
 * source order. It then adds a jump to the default section or past the switch, followed by all
 * section bodies and the break label.
 */
using System;
using System.Collections.Generic;

namespace MiniCSharpInterpreter
{
    class SwitchStatementNode : BreakableStatementNode
    {
        ExpressionNode expression;
        List<SwitchSectionNode> switchSections;
        SymbolTable symbolTable;
        /// <summary>
        /// Reset at the start of each analysis and set through SetBreakUsed.
        /// </summary>
        bool breakUsed;

        public SwitchStatementNode(ProgramNode expr, ListNode sections)
        {
            expression = (ExpressionNode)expr;

            switchSections = new List<SwitchSectionNode>();
            foreach (SwitchSectionNode o in sections)
                switchSections.Add(o);
        }

        public ExpressionNode Expression
        {
            get { return expression; }
        }

        public List<SwitchSectionNode> SwitchSections
        {
            get { return switchSections; }
        }

        public override void AnalyzeExecutableCode(FunctionMemberNode containingMember, SymbolTable containingDeclarationSpace, IterationStatementNode iterationStatement, BreakableStatementNode breakableStatement)
        {
            // All sections share this one scope. The parameter is replaced so that the base
            // analysis, the governing expression and every section all use it.
            symbolTable = new SymbolTable(containingDeclarationSpace);
            breakUsed = false;
            containingDeclarationSpace = symbolTable;

            base.AnalyzeExecutableCode(containingMember, containingDeclarationSpace, iterationStatement, breakableStatement);

            expression.AnalyzeExecutableCode(containingMember, containingDeclarationSpace);

            // This snapshot holds every local's definite-assignment state after the governing
            // expression. Each section is restored to it, because control can enter any section
            // directly from the switch.
            List<DefiniteAssignmentState> initialDefiniteAssignmentStates = new List<DefiniteAssignmentState>();
            foreach (ILocalDeclaration declaration in containingMember.LocalDeclarations)
            {
                initialDefiniteAssignmentStates.Add(declaration.DefiniteAssignmentState);
            }

            #region Check the Expression

            if (expression.Erroneous)
            {
                erroneous = true;
                return;
            }

            // The governing type is checked by name, and enums are accepted through derivation
            // from Enum. A double expression, for example, is rejected, and no label or section is
            // analyzed.
            if (expression.Type.TypeDeclaration.Name != "byte" &&
                expression.Type.TypeDeclaration.Name != "short" &&
                expression.Type.TypeDeclaration.Name != "int" &&
                expression.Type.TypeDeclaration.Name != "long" &&
                expression.Type.TypeDeclaration.Name != "char" &&
                expression.Type.TypeDeclaration.Name != "string" &&
                !expression.Type.TypeDeclaration.DerivesFromOrEqualsTo(MiniCSharpCompiler.CurrentCompiler.TypeTable.GetType("Enum")))
            {
                AddError(CompilerErrorCode.AValueOfAnIntegralTypeOrStringExpected);
                return;
            }

            #endregion

            #region Check each SwitchSection

            // Counted across all sections, so a second default anywhere in the switch is an error.
            bool defaultLabelUsed = false;
            {
                // odredjenaVrednost keeps the constant of each accepted case label across all
                // sections, for duplicate detection.
                List<LiteralNode> odredjenaVrednost = new List<LiteralNode>();
                foreach (SwitchSectionNode section in switchSections)
                {
                    bool labelErroneous = false;

                    #region Check section expressions

                    // A null label expression is the default label.
                    foreach (ExpressionNode sectionExpression in section.SectionExpressions)
                        if (sectionExpression == null)
                        {
                            if (!defaultLabelUsed)
                            {
                                defaultLabelUsed = true;
                            }
                            else
                            {
                                AddError(CompilerErrorCode.TheLabelAlreadyOccursInSameSwitchSatement, "default:");
                            }
                        }
                        else
                        {
                            sectionExpression.AnalyzeExecutableCode(containingMember, symbolTable);

                            if (sectionExpression.Erroneous)
                            {
                                erroneous = true;
                                labelErroneous = true;
                                // An erroneous label skips to the next label of the same section.
                                // labelErroneous then keeps this section's statements from being
                                // analyzed.
                                continue;
                            }

                            switch (sectionExpression.Classification)
                            {
                                // A method group or a type name is not a value, so neither can be
                                // a label.
                                case ExpressionClassification.MethodGroup:
                                    NameAccessNode methodGroup = (NameAccessNode)sectionExpression;
                                    AddError(sectionExpression.Position, CompilerErrorCode.AValueOfAnIntegralTypeOrStringExpected, methodGroup.Declaration);
                                    labelErroneous = true;
                                    break;

                                case ExpressionClassification.Type:
                                    AddError(sectionExpression.Position, CompilerErrorCode.NameDenotesSomethingWhereSomethingElseWasExpected, 
                                        ((SimpleNameExpressionNode)sectionExpression).Name, "class", "variable");
                                    labelErroneous = true;
                                    break;

                                default:
                                    // A label must convert implicitly to the governing type and
                                    // have a constant value. For example, case "a" in a switch on
                                    // int fails the conversion.
                                    if (Conversions.CanImplicitlyConvert(sectionExpression, expression.Type.TypeDeclaration) == ConversionType.NotPossible)
                                    {
                                        AddError(CompilerErrorCode.CannotImplicitlyConvertTypes, sectionExpression.Type, expression.Type);
                                        labelErroneous = true;
                                    }
                                    else if (sectionExpression.ConstantValue == null)
                                    {
                                        AddError(CompilerErrorCode.AConstantValueIsExpected);
                                        labelErroneous = true;
                                    }
                                    else
                                    {
                                        bool imaVrednosti = false;
                                        foreach (LiteralNode l in odredjenaVrednost)
                                        {
                                            // Duplicates are found by the literal nodes' Equals,
                                            // which compares their values.
                                            if (l.Equals(sectionExpression.ConstantValue))
                                            {
                                                AddError(CompilerErrorCode.TheLabelAlreadyOccursInSameSwitchSatement, "case " + sectionExpression.ConstantValue + ":");
                                                imaVrednosti = true;
                                                break;
                                            }
                                        }

                                        // A duplicate is reported and not added again, so each
                                        // repeat of a value is reported.
                                        if (!imaVrednosti)
                                            odredjenaVrednost.Add(sectionExpression.ConstantValue);
                                    }
                                    break;
                            }
                        }

                    #endregion

                    if (!labelErroneous)
                    {
                        // Only the locals that existed when the snapshot was taken are reset.
                        // Locals declared inside earlier sections keep their state.
                        for (int i = 0; i < initialDefiniteAssignmentStates.Count; i++)
                        {
                            containingMember.LocalDeclarations[i].DefiniteAssignmentState = initialDefiniteAssignmentStates[i];
                        }

                        bool sectionReachable = true;
                        #region Check the section statements
                        foreach (StatementNode statement in section.Statements)
                        {
                            if (statement != null)
                            {
                                statement.Reachable = sectionReachable;
                                // This switch is passed as the breakable statement, so a break
                                // inside it targets the switch, while the enclosing iteration
                                // statement is passed through unchanged.
                                statement.AnalyzeExecutableCode(containingMember, containingDeclarationSpace, iterationStatement, this);
                                if (statement.Erroneous)
                                    erroneous = true;
                                // Reachability is chained: each statement is reachable only if the
                                // previous statement's end point is. Code after a break, for
                                // example, is unreachable.
                                sectionReachable = statement.EndPointReachable;
                            }
                        }
                        #endregion
                        // A reachable end of a section's statement list is a fall-through error.
                        // This holds for the last section and for an empty statement list too. The
                        // message names the section's first label.
                        if (sectionReachable)
                        {
                            
                            string label = section.SectionExpressions[0] == null ? "default:": "case " + ((ExpressionNode)section.SectionExpressions[0]).ConstantValue + ":";
                            AddError(CompilerErrorCode.ControlCannotFallThroughFromOneCaseToAnother, label);
                        }
                    }
                }

                // The end point is reachable when the switch is reachable and has no default,
                // since the value may match no case, or when breakUsed is set. For example, a
                // reachable switch with a default whose sections all end in return, with no break,
                // has an unreachable end point.
                endPointReachable = (reachable && !defaultLabelUsed) || breakUsed;

                CorrectVariablesAssignmentState();
            }

            #endregion
        }

        public override void SetBreakUsed()
        {
            breakUsed = true;
        }

        public override void GenerateInstructions(InstructionSequence instructions)
        {
            // The governing expression is evaluated once. Its value is kept in tempStoreVar and
            // reloaded for each comparison.
            Expression.GenerateInstructions(instructions, ExpressionInstructionsType.Basic | ExpressionInstructionsType.LoadValue);
            // The enclosing break label is saved here and restored at the end. Breaks in this
            // switch jump past it, while an outer construct keeps its own target.
            InstructionLabel oldBreakLabel = instructions.BreakLabel;
            instructions.BreakLabel = instructions.CreateLabel();

            //Store value
            TempVariable tempStoreVar = new TempVariable();
            instructions.FunctionMember.AddLocalVariable(tempStoreVar);
            tempStoreVar.GenerateInstructions(instructions, ExpressionInstructionsType.Basic | ExpressionInstructionsType.StoreValue);

            //Tabela labela skokova za svaki section
            List<InstructionLabel> oznake = new List<InstructionLabel>();
            InstructionLabel defaultSectionLabel = null;

            foreach (SwitchSectionNode section in switchSections)
            {
                //Generisanje labela za ovaj section
                InstructionLabel labelaUlaza = instructions.CreateLabel();
                // oznake holds one entry label per section, in section order. The bodies below are
                // placed using the same index.
                oznake.Add(labelaUlaza);

                // A default label only records its section's label. Every case label gets an
                // equality test in source order, and the first test that succeeds wins.
                foreach (ExpressionNode expr in section.SectionExpressions)
                    if (expr == null)
                        defaultSectionLabel = labelaUlaza;
                    else
                    {
                        // Analysis has already accepted the label, so exactly one equality
                        // operator is expected. Any other count throws BadlyAnalyzedException.
                        IList<IOverloadable> lista = GetListOfApplicableOperators(Expression, expr);
                        if (lista.Count != 1)
                        {
                            throw new BadlyAnalyzedException("Getted more then one opertors when comparing exprs in switch statement");
                        }

                        BinaryOperator compOperator = (BinaryOperator)lista[0];
                        
                        tempStoreVar.GenerateInstructions(instructions, ExpressionInstructionsType.Basic | ExpressionInstructionsType.LoadValue);
                        // Both sides are converted to the chosen operator's parameter types before
                        // the operator runs, the switch value first and the label second.
                        Conversions.GenerateInstructions(Expression.Type.TypeDeclaration, compOperator.FormalParameters[0].Type.TypeDeclaration, instructions);
                        
                        expr.GenerateInstructions(instructions, ExpressionInstructionsType.Basic | ExpressionInstructionsType.LoadValue);
                        Conversions.GenerateInstructions(expr, compOperator.FormalParameters[1].Type.TypeDeclaration, instructions);

                        ((BinaryOperator)lista[0]).GenerateInstructions(instructions);

                        // Jump to the begining of label's body if expr is true
                        // i.e if value if switch expression equals to current case label di expression.
                        instructions.Add(InstructionCode.BranchIfNotZeroOrNull, labelaUlaza);
                    }
            }

            // If there is no expression evaluated true 
            if (defaultSectionLabel != null)
                instructions.Add(InstructionCode.Branch, defaultSectionLabel);
            else
                instructions.Add(InstructionCode.Branch, instructions.BreakLabel);


            #region Generate statement instructions for all sections

            // i walks oznake in step with switchSections, so each body starts at the label its
            // tests branch to.
            int i = 0;
            foreach (SwitchSectionNode section in switchSections)
            {
                instructions.PlaceLabel(oznake[i]);

                foreach (StatementNode statement in section.Statements)
                {
                    // Bodies are emitted back to back with no jump between them. Analysis reports
                    // an error for any section whose end is reachable.
                    statement.GenerateInstructions(instructions);
                }

                i++;
            }
            #endregion

            // The break label sits after the last body. When there is no default, the no-match
            // jump above targets it as well.
            instructions.PlaceLabel(instructions.BreakLabel);
            instructions.BreakLabel = oldBreakLabel;

        }

        /// <summary>
        /// Resolves operators the same way AssignmentNode does, but always for Equality, with the
        /// switch value as the left operand and the label as the right.
        /// </summary>
        private IList<IOverloadable> GetListOfApplicableOperators(ExpressionNode left, ExpressionNode right)
        {
            List<ArgumentNode> argumentList = new List<ArgumentNode>();
            argumentList.Add(new ArgumentNode(ParameterModifier.None, left));
            argumentList.Add(new ArgumentNode(ParameterModifier.None, right));

            BinaryOperator[] operators = PredefinedOperators.GetBinaryOperators(BinaryExpressionOperator.Equality);
            foreach (Operator o in operators)
                o.AnalyzeDeclaration();

            return MiniCSharpSematicRules.OverloadResolution(operators, argumentList);
        }
    }
}
