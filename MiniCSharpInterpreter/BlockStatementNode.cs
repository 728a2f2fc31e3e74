/*
 * Checks a braced statement list for reachability and emits its statements in order. Analysis
 * opens a new symbol table nested in the enclosing one, so names declared inside resolve only
 * within the block. It then passes reachability down the list: each statement is reachable only if
 * the one before it can complete.
 */
namespace MiniCSharpInterpreter {
	class BlockStatementNode : StatementNode {
		
		private ListNode statements;
		
		private SymbolTable symbolTable;
		
		public BlockStatementNode(ListNode statements) 
			: base() {
			this.statements = statements;
		}

		public ListNode Statements {
			get {
				return statements;
			}
		}

		public override void AnalyzeExecutableCode(FunctionMemberNode containingMember, SymbolTable containingDeclarationSpace, IterationStatementNode iterationStatement, BreakableStatementNode breakableStatement) {
			// Rebinding the parameter makes the nested table the scope seen by base analysis and
			// by every child statement.
			symbolTable = new SymbolTable(containingDeclarationSpace);
			containingDeclarationSpace = symbolTable;

			base.AnalyzeExecutableCode(containingMember, containingDeclarationSpace, iterationStatement, breakableStatement);

			// An empty block completes normally whenever it is reached.
			if (statements.Count == 0) {
				// This return also skips CorrectVariablesAssignmentState for an empty block.
				endPointReachable = reachable;
				return;
			}
			
			bool isReachable = reachable;
			foreach (StatementNode s in statements) {
				if (s != null) {
					s.Reachable = isReachable;
					s.AnalyzeExecutableCode(containingMember, containingDeclarationSpace, iterationStatement, breakableStatement);
					if (s.Erroneous) {
						erroneous = true;
					}
					// The next statement inherits this end point. Null entries are skipped and
					// leave it unchanged.
					isReachable = s.EndPointReachable;
				}
			}

			// This is ORed with whatever base analysis set, so the block's end is reachable when
			// its last non-null statement can complete.
			endPointReachable |= isReachable;

			if (!reachable && statements.Count > 0) {
				// An unreachable block reports a single warning, placed at its first statement.
				AddError(statements[0].Position, CompilerErrorCode.UnreachableCodeDetected);
			}

			CorrectVariablesAssignmentState();
		}

		public override void GenerateInstructions(InstructionSequence instructions) {
			// An unreachable block emits no instructions at all.
			if (this.Reachable) {
				foreach (StatementNode node in Statements) {
					node.GenerateInstructions(instructions);
				}
			}
		}

	}

}
