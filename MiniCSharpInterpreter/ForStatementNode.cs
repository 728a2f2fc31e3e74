/*
 * Analyzes and compiles a for loop. Analysis opens a scope for the initializer, checks that the
 * condition converts to bool, and tracks definite assignment across the condition. It also decides
 * whether the body, the iterators and the end point are reachable, using constant true or false
 * conditions and whether a break was used. Code generation emits the initializers once, then a
 * loop of condition test, body and iterators. It swaps in its own break and continue labels for
 * the duration, so nested loops each jump to the right place.
 */
using System;
using System.Collections.Generic;
namespace MiniCSharpInterpreter
{
	/// <summary>
	/// Represents a for statement.
	/// </summary>
	class ForStatementNode : IterationStatementNode
	{
		private List<StatementNode> forInitializer;
		private ExpressionNode forCondition;
		private List<StatementNode> forIterator;
		private SymbolTable symbolTable;  // symbolTable for the initializer
		/// <summary>
		/// Cleared at the start of each analysis and set through SetBreakUsed while the body is
		/// analyzed; it is the only way a loop with a constant-true condition gets a reachable end
		/// point.
		/// </summary>
		private bool breakUsed;

        /// <summary>
        /// Creates a new for statement node.
        /// </summary>
        /// <param name="init">List of statements or null</param>
        /// <param name="cond">Condition or null</param>
        /// <param name="iter">List of statements or null</param>
        /// <param name="stat">Body, must not be null</param>
		public ForStatementNode(ListNode init, ExpressionNode cond,
			ListNode iter, StatementNode stat)
		{
			this.forInitializer = new List<StatementNode>();
			if (init != null)
				foreach (StatementNode st in init)
					this.forInitializer.Add(st);
			this.forCondition = cond;
			this.forIterator = new List<StatementNode>();
			if (iter != null)
				foreach (StatementNode st in iter)
					this.forIterator.Add(st);
			this.statement = stat;
		}

		public List<StatementNode> ForInitializer
		{
			get { return forInitializer; }
		}

		public ExpressionNode ForCondition
		{
			get { return forCondition; }
		}

		public List<StatementNode> ForIterator
		{
			get { return forIterator; }
		}

		public override void AnalyzeExecutableCode (
			FunctionMemberNode containingMember,
			SymbolTable containingDeclarationSpace,
			IterationStatementNode iterationStatement,
			BreakableStatementNode breakableStatement)
		{
           breakUsed = false;
            // The nested table makes variables declared in the initializer visible to the
            // condition, body and iterators, but not after the loop; later steps use it in place
            // of the caller's table.
            symbolTable = new SymbolTable(containingDeclarationSpace);
            containingDeclarationSpace = symbolTable;

            base.AnalyzeExecutableCode(containingMember, containingDeclarationSpace,
                iterationStatement, breakableStatement);

            foreach (StatementNode stm in ForInitializer)
            {
                // Initializers run exactly when the for statement itself is reached.
                stm.Reachable = this.reachable;
                // The loop passes itself as both the iteration and the breakable statement, so
                // break and continue inside bind to it.
                stm.AnalyzeExecutableCode(containingMember, containingDeclarationSpace,
                    this, this);
                if (stm.Erroneous)
                    this.erroneous = true;
            }

            bool conditionAlwaysFalse = false;
            bool conditionAlwaysTrue = false;
            // A missing condition becomes the literal true, so for(;;) is analyzed and compiled as
            // a loop that ends only through break.
            if (forCondition == null)
                forCondition = new BoolLiteralNode(true);
            forCondition.AnalyzeExecutableCode(containingMember, containingDeclarationSpace);
            if (forCondition.Erroneous)
                erroneous = true;
            else
            {
                switch (forCondition.Classification)
                {
                    // A bare method name or a type name cannot serve as the condition; both are
                    // reported before any bool conversion is tried.
                    case ExpressionClassification.MethodGroup:
                        NameAccessNode methodAccess = (NameAccessNode)forCondition;
                        this.AddError(forCondition.Position,
                            CompilerErrorCode.MethodReferencedWithoutParentheses, methodAccess.Declaration);
                        break;
                    case ExpressionClassification.Type:
                        this.AddError(forCondition.Position,
                            CompilerErrorCode.NameDenotesSomethingWhereSomethingElseWasExpected,
                            ((SimpleNameExpressionNode)forCondition).Name, "class", "variable");
                        break;
                    default:
                        TypeDeclarationNode boolType = MiniCSharpCompiler.CurrentCompiler
                            .TypeTable.GetType("bool");
                        if (Conversions.CanImplicitlyConvert(forCondition, boolType)
                            == ConversionType.NotPossible)
                        {
                            this.AddError(forCondition.Position,
                                CompilerErrorCode.CannotImplicitlyConvertTypes,
                                forCondition.Type.TypeDeclaration, boolType);
                        }
                        else
                        {
                            // Only a condition with a compile-time bool value sets one of these
                            // flags; a non-constant condition leaves both false.
                            conditionAlwaysFalse = forCondition.ConstantValue is BoolLiteralNode
                                && !((BoolLiteralNode)forCondition.ConstantValue).Value;
                            conditionAlwaysTrue = forCondition.ConstantValue is BoolLiteralNode
                                && ((BoolLiteralNode)forCondition.ConstantValue).Value;
                        }
                        break;
                }
            }

            // Locals whose state depends on the condition's outcome are split: those assigned when
            // it is false count as assigned at the loop's exit, and those assigned when it is true
            // count as assigned inside the body.
            List<ILocalDeclaration> assignedAfterTrueCondition = new List<ILocalDeclaration>();
            {
                List<ILocalDeclaration> assignedAfterFalseCondition = new List<ILocalDeclaration>();
                foreach (ILocalDeclaration dec in containingMember.LocalDeclarations)
                    if (dec.DefiniteAssignmentState == DefiniteAssignmentState.AssignedAfterTrue)
                        assignedAfterTrueCondition.Add(dec);
                    else if (dec.DefiniteAssignmentState == DefiniteAssignmentState.AssignedAfterFalse)
                        assignedAfterFalseCondition.Add(dec);

                // The false-branch assignments are made temporary: they are marked assigned only
                // while the exit state is recorded, then reset to NotAssigned.
                foreach (ILocalDeclaration dec in assignedAfterFalseCondition)
                    dec.DefiniteAssignmentState = DefiniteAssignmentState.Assigned;
                // When the condition is constant true, the loop never exits through it, so no exit
                // state is recorded here.
                if (!conditionAlwaysTrue)
                    this.AddUnassignedVariablesAtEndPoint(containingMember.LocalDeclarations);
                foreach (ILocalDeclaration dec in assignedAfterFalseCondition)
                    dec.DefiniteAssignmentState = DefiniteAssignmentState.NotAssigned;

                foreach (ILocalDeclaration dec in assignedAfterTrueCondition) // assigned after true condition
                    dec.DefiniteAssignmentState = DefiniteAssignmentState.Assigned;
            }

            // A constant-false condition makes the body unreachable; this is reported as
            // unreachable code unless the body is a block.
            Statement.Reachable = this.reachable && !conditionAlwaysFalse;
            if (!Statement.Reachable && !(Statement is BlockStatementNode))
                this.AddError(statement.Position, CompilerErrorCode.UnreachableCodeDetected);
            statement.AnalyzeExecutableCode(containingMember, containingDeclarationSpace,
                this, this);
            if (statement.Erroneous)
                erroneous = true;

            foreach (StatementNode iter in ForIterator)
            {
                // Iterators run only if control can fall off the end of the body; for example, a
                // body ending in return makes them unreachable.
                iter.Reachable = statement.EndPointReachable;
                iter.AnalyzeExecutableCode(containingMember, containingDeclarationSpace,
                    this, this);
                if (iter.Erroneous)
                    this.erroneous = true;
            }

            CorrectVariablesAssignmentState();

            // The end point is reachable through a break, or through the condition failing: for
            // example, with condition true and no break it is unreachable, while for i < n it is
            // reachable whenever the loop is.
            this.endPointReachable = breakUsed || (reachable && !conditionAlwaysTrue);
		}
		
		public override void SetBreakUsed()
		{
			breakUsed = true;
		}
		
		public override void GenerateInstructions(InstructionSequence instructions)
		{
			if (Reachable)
			{
				// The enclosing loop's labels are saved and restored at the end so that break and
				// continue after this loop still target the outer one.
				InstructionLabel oldBreakLabel = instructions.BreakLabel;
				InstructionLabel oldContinueLabel = instructions.ContinueLabel;
				foreach (StatementNode st in ForInitializer)
					st.GenerateInstructions(instructions);
       
				// The emitted layout is init; loop: condition; branch to break if false; body;
				// continue: iterators; branch to loop; break:.
				InstructionLabel loopLabel = instructions.CreateLabel();
				instructions.ContinueLabel = instructions.CreateLabel();
				instructions.BreakLabel = instructions.CreateLabel();
				instructions.PlaceLabel(loopLabel);
				
				ForCondition.GenerateInstructions(instructions, 
					ExpressionInstructionsType.Basic | ExpressionInstructionsType.LoadValue);
				// A false or null condition value leaves the loop by jumping to the break label.
				instructions.Add(InstructionCode.BranchIfZeroOrNull, instructions.BreakLabel);
				
				Statement.GenerateInstructions(instructions);
				// Continue lands here, so a continue in the body still runs the iterators before
				// the condition is tested again.
				instructions.PlaceLabel(instructions.ContinueLabel);
				foreach (StatementNode n in ForIterator)
					n.GenerateInstructions(instructions);
				instructions.Add(InstructionCode.Branch, loopLabel);
				
				instructions.PlaceLabel(instructions.BreakLabel);
				instructions.BreakLabel = oldBreakLabel;
				instructions.ContinueLabel = oldContinueLabel;
			}
		}
		
	}
}
