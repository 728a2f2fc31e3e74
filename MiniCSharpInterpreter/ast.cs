/*
 * These are the syntax tree nodes of a small C# compiler: each node records its source position
 * and whether it has errors, and reports diagnostics to the error list of the compiler currently
 * running. Analysis runs first: declarations resolve their types, then executable code checks name
 * clashes, reachability and definite assignment, and fills in the data that generation needs.
 * GenerateInstructions then turns the analyzed nodes into instructions. ForeachStatementNode, for
 * example, finds GetEnumerator, MoveNext and Current during analysis, and its generator calls
 * those methods directly, so it must run after a successful analysis. Expressions carry a type
 * reference, a classification and an optional constant value, and literal nodes are their own
 * constants.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace MiniCSharpInterpreter {

	// root of the hierarchy
	[Serializable]
	internal abstract class ProgramNode {

		/// <summary>
		/// Source location used by the AddError overload that takes no explicit position.
		/// </summary>
		[NonSerialized]
		public Position Position;

		/// <summary>
		/// Set only by a non-warning error or by copying a child's Erroneous flag; analysis methods
		/// test it so that checks that depend on a failed part are skipped instead of producing
		/// follow-on errors.
		/// </summary>
		[NonSerialized]
		protected bool erroneous;

		public bool Erroneous {
			get {
				return erroneous;
			}
		}

		private CompilerErrorList ErrorList {
			get {
				return MiniCSharpCompiler.CurrentCompiler.ErrorList;
			}
		}

		protected void AddError(CompilerErrorCode code, params object[] args) {
			AddError(Position, code, args);
		}

		/// <summary>
		/// Adds the error to the current compiler's list. A warning is still recorded but leaves
		/// the node non-erroneous, so analysis of the node carries on after it.
		/// </summary>
		protected void AddError(Position pos, CompilerErrorCode code, params object[] args) {
			CompilerError error = MiniCSharpCompiler.CurrentCompiler.ErrorList.Add(pos, code, args);
			if (!error.IsWarning)
				erroneous = true;
		}
	}

	[Serializable]
	internal abstract class TypeMemberDeclarationNode : ProgramNode, INamedDeclaration {

		/// <summary>
		/// Declared member type; it may be null, and AnalyzeDeclaration then skips type resolution.
		/// </summary>
		protected TypeReferenceNode type;
		protected TypeDeclarationNode typeDeclaration;
		/// <summary>
		/// Read only by IsAccessibleIn, where any value other than Private, Protected or Public
		/// grants no access at all.
		/// </summary>
		protected TypeMemberModifier protectionModifier;
		/// <summary>
		/// Starts empty from the constructor, so callers can test Contains (for example Static or
		/// Virtual) without a null check.
		/// </summary>
		protected List<TypeMemberModifier> otherModifiers;
		protected string name;
		private DeclarationType declarationType;

		public TypeMemberDeclarationNode(string name, DeclarationType declarationType) {
			this.name = name;
			this.declarationType = declarationType;
			otherModifiers = new List<TypeMemberModifier>();
		}

		public string Name {
			get {
				return name;
			}
		}

		public DeclarationType DeclarationType {
			get {
				return declarationType;
			}
		}

		public virtual TypeDeclarationNode TypeDeclaration {
			get {
				return typeDeclaration;
			}
			set {
				typeDeclaration = value;
			}
		}

		public TypeMemberModifier ProtectionModifier {
			get {
				return protectionModifier;
			}
		}

		public virtual List<TypeMemberModifier> OtherModifiers {
			get {
				return otherModifiers;
			}
		}

		public TypeReferenceNode Type {
			get {
				return type;
			}
		}

		#region Semantic analysis
		/// <summary>
		/// Requires TypeDeclaration to be set first, because its Name is compared with the member
		/// name. A member named like its enclosing type is reported, and then the member type is
		/// resolved and a failure marks this member as erroneous.
		/// </summary>
		public virtual void AnalyzeDeclaration() {
			if (Name == TypeDeclaration.Name)
				AddError(CompilerErrorCode.MemberNamesCannotBeTheSameAsTheirContainingType, Name);
			if (type != null) {
				type.AnalyzeType();
				if (type.Erroneous)
					erroneous = true;
			}

		}

		public virtual void AnalyzeExecutableCode() {
		}
		#endregion

		/// <summary>
		/// Private allows access only from the declaring type itself. Protected allows the
		/// declaring type or any type that derives from it. Public allows access from anywhere. A
		/// null containingType fails both Private and Protected; for example, a protected member of
		/// A asked about from B, where B derives from A, returns true.
		/// </summary>
		public bool IsAccessibleIn(TypeDeclarationNode containingType) {
			switch (protectionModifier) {
				case TypeMemberModifier.Private:
					return containingType != null && containingType == TypeDeclaration;
				case TypeMemberModifier.Protected:
					return containingType != null && containingType.DerivesFromOrEqualsTo(TypeDeclaration);
				case TypeMemberModifier.Public:
					return true;
				default:
					return false;
			}
		}
		/// <summary>
		/// Builds a qualified name such as "Stack.Push" from the declaring type's name and the
		/// member name; TypeDeclaration must be non-null.
		/// </summary>
		public override string ToString() {
			StringBuilder result = new StringBuilder();
			result.Append(TypeDeclaration.Name);
			result.Append(".");
			result.Append(Name);
			return result.ToString();
		}
	}

	// represents the group of methods with the same name
	// they are all declared within the same type
	// each one is represented by its method declaration node
	internal class MethodGroupNode : TypeMemberDeclarationNode, INamedDeclaration {

		/// <summary>
		/// All overloads sharing this group's Name; CheckCollection passes them to overload
		/// resolution as an array.
		/// </summary>
		private List<MethodDeclarationNode> methods;
		/// <summary>
		/// Expression through which the group was reached; this class only stores and returns it.
		/// </summary>
		private ExpressionNode instanceExpression;

		public MethodGroupNode(string name)
			: base(name, DeclarationType.MethodGroup) {
			methods = new List<MethodDeclarationNode>();
		}

		public List<MethodDeclarationNode> Methods {
			get {
				return methods;
			}
		}

		public ExpressionNode InstanceExpression {
			get {
				return instanceExpression;
			}
			set {
				instanceExpression = value;
			}
		}
	}


	/// <summary>
	/// A parameter in a method signature. It acts as a local declaration, so it takes part in
	/// definite-assignment tracking next to local variables.
	/// </summary>
	[Serializable]
	internal class FormalParameterNode : ProgramNode, ILocalDeclaration, INamedDeclaration {

		private ParameterModifier modifier;
		private FormalParameterType parameterType;
		private TypeReferenceNode type;

		private DefiniteAssignmentState definiteAssignmentState;

		private string name;
		/// <summary>
		/// Stays -1 until a slot index is assigned through Index.
		/// </summary>
		private int index = -1;

		/// <summary>
		/// The type argument is cast to TypeReferenceNode, so a different ProgramNode kind throws
		/// InvalidCastException here. This overload always makes a fixed parameter.
		/// </summary>
		public FormalParameterNode(ParameterModifier modifier, ProgramNode type, string name) {
			this.name = name;
			this.modifier = modifier;
			this.type = (TypeReferenceNode)type;
			parameterType = FormalParameterType.FixedParameter;
		}

		public FormalParameterNode(ParameterModifier modifier, ProgramNode type, string name, FormalParameterType paramType) {
			this.name = name;
			this.modifier = modifier;
			this.type = (TypeReferenceNode)type;
			parameterType = paramType;
		}

		public string Name {
			get {
				return name;
			}
		}

		public DeclarationType DeclarationType {
			get {
				return DeclarationType.FormalParameter;
			}
		}

		public ParameterModifier Modifier {
			get {
				return modifier;
			}
		}

		public FormalParameterType ParameterType {
			get {
				return parameterType;
			}
		}

		public TypeReferenceNode Type {
			get {
				return type;
			}
		}

		public DefiniteAssignmentState DefiniteAssignmentState {
			get {
				return definiteAssignmentState;
			}
			set {
				definiteAssignmentState = value;
			}
		}

		public int Index {
			get {
				return index;
			}
			set {
				index = value;
			}
		}

		#region Semantic analysis

		/// <summary>
		/// Resolves the parameter type first, and checks the params rule only when that worked. A
		/// params parameter must have exactly one array rank: int[] passes, while int[,] or a
		/// non-array int fails.
		/// </summary>
		public void AnalyzeDeclaration() {
			type.AnalyzeType();
			if (type.Erroneous)
				erroneous = true;
			if (!erroneous &&
				ParameterType == FormalParameterType.ParameterArray &&
				type.RankCount != 1)
				AddError(CompilerErrorCode.TheParamsParameterMustBeASingleDimensionalArray);
		}

		/// <summary>
		/// Value and ref parameters enter the body already assigned, while out parameters start
		/// unassigned so that reads before assignment can be caught. The parameter is then added to
		/// the member's LocalDeclarations, which statements walk later when they mark or revert
		/// assignment states.
		/// </summary>
		public void AnalyzeExecutableCode(FunctionMemberNode containingMember, SymbolTable containingDeclarationSpace) {
			switch (Modifier) {
				case ParameterModifier.None:
				case ParameterModifier.Ref:
					definiteAssignmentState = DefiniteAssignmentState.Assigned;
					break;
				case ParameterModifier.Out:
					definiteAssignmentState = DefiniteAssignmentState.NotAssigned;
					break;
			}
			containingMember.LocalDeclarations.Add(this);
		}
		#endregion
	}

	internal abstract class StatementNode : ProgramNode {

		/// <summary>
		/// Reachable is set by the enclosing statement before analysis; EndPointReachable is
		/// computed by each statement's own analysis.
		/// </summary>
		protected bool reachable;
		protected bool endPointReachable;

		/// <summary>
		/// Locals that were not definitely assigned at a recorded point; the list is created lazily
		/// and used only by CorrectVariablesAssignmentState.
		/// </summary>
		protected List<ILocalDeclaration> unassignedVariables;

		#region Semantic analysis
		public bool Reachable {
			get {
				return reachable;
			}
			set {
				reachable = value;
			}
		}

		public bool EndPointReachable {
			get {
				return endPointReachable;
			}
		}

		/// <summary>
		/// Inside unreachable code every tracked local is treated as assigned, so code that can
		/// never run raises no use-before-assignment errors. Overrides call this after setting up
		/// their own scope.
		/// </summary>
		public virtual void AnalyzeExecutableCode(FunctionMemberNode containingMember, SymbolTable containingDeclarationSpace,
			IterationStatementNode iterationStatement, BreakableStatementNode breakableStatement) {
			if (!Reachable)
				foreach (ILocalDeclaration variable in containingMember.LocalDeclarations)
					variable.DefiniteAssignmentState = DefiniteAssignmentState.Assigned;
		}

		/// <summary>
		/// Records which of the given declarations are still not assigned at this moment, skipping
		/// ones already recorded. Loops call it before their body, because assignments inside the
		/// body may never happen.
		/// </summary>
		public virtual void AddUnassignedVariablesAtEndPoint(IEnumerable<ILocalDeclaration> vars) {
			if (unassignedVariables == null)
				unassignedVariables = new List<ILocalDeclaration>();
			foreach (ILocalDeclaration localDecl in vars)
				if (localDecl.DefiniteAssignmentState != DefiniteAssignmentState.Assigned &&
						!unassignedVariables.Contains(localDecl))
					unassignedVariables.Add(localDecl);
		}

		/// <summary>
		/// Sets every recorded variable back to NotAssigned after the body has been analyzed. For
		/// example, in foreach (...) x = 1; the variable x was NotAssigned at the snapshot, so it
		/// is NotAssigned again after the loop even though the body assigned it.
		/// </summary>
		public virtual void CorrectVariablesAssignmentState() {
			if (unassignedVariables != null)
				foreach (ILocalDeclaration localDecl in unassignedVariables)
					localDecl.DefiniteAssignmentState = DefiniteAssignmentState.NotAssigned;
		}
		#endregion


		public virtual void GenerateInstructions(InstructionSequence instructions) {
		}
	}


	internal class LocalDeclarationNode : StatementNode, INamedDeclaration, ILocalDeclaration {

		private TypeReferenceNode type;
		private VariableInitializerNode initializer;
		protected ExpressionNode valueExpression;
		private string name;
		private DeclarationType declarationType;
		/// <summary>
		/// valueEverUsed is only set from outside through ValueEverUsed; everAssigned latches to
		/// true the first time the state becomes Assigned.
		/// </summary>
		protected bool valueEverUsed, everAssigned;
		protected DefiniteAssignmentState definiteAssignmentState;

		#region Semantic analysis
		public DefiniteAssignmentState DefiniteAssignmentState {
			get {
				return definiteAssignmentState;
			}
			// The latch is one-way: setting NotAssigned later, as CorrectVariablesAssignmentState
			// does, leaves everAssigned true.
			set {
				if (value == DefiniteAssignmentState.Assigned)
					everAssigned = true;
				definiteAssignmentState = value;
			}
		}

		public LocalDeclarationNode(string name, VariableInitializerNode init, DeclarationType declarationType) {
			initializer = init;
			this.name = name;
			this.declarationType = declarationType;
			valueEverUsed = false;
			everAssigned = false;
		}

		public VariableInitializerNode Initializer {
			get {
				return initializer;
			}
		}

		public string Name {
			get {
				return name;
			}
		}

		public TypeReferenceNode Type {
			get {
				return type;
			}
			set {
				type = value;
			}
		}

		public DeclarationType DeclarationType {
			get {
				return declarationType;
			}
		}

		public ExpressionNode ValueExpression {
			get {
				return valueExpression;
			}
		}

		public bool ValueEverUsed {
			get {
				return valueEverUsed;
			}
			set {
				valueEverUsed = value;
			}
		}

		public bool EverAssigned {
			get {
				return everAssigned;
			}
		}

		/// <summary>
		/// The name is checked against this scope and its parents first and then against child
		/// scopes; a clash reports the error and returns before the declaration is inserted or
		/// analyzed further. Without a clash the symbol is inserted before its type is resolved, so
		/// even an erroneous declaration holds the name. The declaration joins LocalDeclarations
		/// only if no error occurred.
		/// </summary>
		public override void AnalyzeExecutableCode(FunctionMemberNode containingMember,
			SymbolTable containingDeclarationSpace,
			IterationStatementNode iterationStatement, BreakableStatementNode breakableStatement) {

			INamedDeclaration item = containingDeclarationSpace.GetSymbol(Name);
			if (item != null) {
				// The declaration itself goes in as an error argument, together with which scope
				// clashed.
				AddError(CompilerErrorCode.ALocalVariableCannotBeDeclared, this, "parent or current");
				return;
			}
			item = containingDeclarationSpace.GetSymbolFromChildScopes(Name);
			if (item != null) {
				AddError(CompilerErrorCode.ALocalVariableCannotBeDeclared, this, "child");
				return;
			}
			containingDeclarationSpace.Insert(this);
			base.AnalyzeExecutableCode(containingMember, containingDeclarationSpace, iterationStatement, breakableStatement);
			type.AnalyzeType();
			if (type.Erroneous)
				erroneous = true;
			// A declaration does not change control flow, so its end point is reachable exactly
			// when the declaration is.
			endPointReachable = reachable;
			// An expression initializer becomes the value directly. An array initializer such as
			// {1, 2} becomes an ArrayCreationNode built from the declared array's element type and
			// rank, and a non-array declared type is reported instead.
			if (initializer != null) {
				if (initializer.Expression != null)
					valueExpression = initializer.Expression;
				else if (initializer.ArrayInitializer != null)
					if (type.TypeDeclaration.IsArray)
						valueExpression = new ArrayCreationNode(type.ArrayElementNode, type.RankCount, initializer.ArrayInitializer);
					else
						AddError(CompilerErrorCode.CannotUseArrayInitializerToInitializeNonArrayType);
			}

			if (erroneous)
				return;

			// The value is analyzed in the declaring scope and must implicitly convert to the
			// declared type, for example an int value into a long variable.
			if (valueExpression != null) {
				valueExpression.AnalyzeExecutableCode(containingMember, containingDeclarationSpace);
				if (valueExpression.Erroneous)
					erroneous = true;
				else if (Conversions.CanImplicitlyConvert(ValueExpression, Type.TypeDeclaration) == ConversionType.NotPossible)
					AddError(CompilerErrorCode.CannotImplicitlyConvertTypes, ValueExpression.Type, Type);

			}
			if (!erroneous)
				containingMember.LocalDeclarations.Add(this);
		}
		#endregion


		public override string ToString() {
			return name;
		}
	}

	internal class LocalVariableDeclarationNode : LocalDeclarationNode {

		/// <summary>
		/// Local slot used by StoreLocal in GenerateInstructions and by the foreach generator when
		/// it stores each element.
		/// </summary>
		public int index;

		public LocalVariableDeclarationNode(string name, TypeReferenceNode type, VariableInitializerNode initializer)
			: base(name, initializer, DeclarationType.LocalVariable) {
			this.Type = type;
		}

		public int Index {
			get {
				return index;
			}
			set {
				index = value;
			}
		}

		#region Semantic analysis
		/// <summary>
		/// Runs the shared declaration analysis and stops if it failed; otherwise it registers the
		/// variable with the member's local variables. The variable counts as assigned only when it
		/// has an initializer value, so a foreach iteration variable (which has no initializer)
		/// starts NotAssigned until the foreach marks it.
		/// </summary>
		public override void AnalyzeExecutableCode(FunctionMemberNode containingMember, SymbolTable containingDeclarationSpace,
			IterationStatementNode iterationStatement, BreakableStatementNode breakableStatement) {

			base.AnalyzeExecutableCode(containingMember, containingDeclarationSpace, iterationStatement, breakableStatement);
			if (erroneous)
				return;
			containingMember.AddLocalVariable(this);
			if (valueExpression != null) {
				if (Conversions.CanImplicitlyConvert(valueExpression, Type.TypeDeclaration) == ConversionType.NotPossible)
					AddError(CompilerErrorCode.CannotImplicitlyConvertTypes, valueExpression.Type.Name, Type.Name);
				DefiniteAssignmentState = DefiniteAssignmentState.Assigned;
			} else
				DefiniteAssignmentState = DefiniteAssignmentState.NotAssigned;
		}
		#endregion

		/// <summary>
		/// For a reachable declaration with a value, evaluates the value, converts it to the
		/// declared type and stores it in the variable's slot; otherwise nothing is emitted.
		/// </summary>
		public override void GenerateInstructions(InstructionSequence instructions) {
			if (Reachable && ValueExpression != null) {
				ValueExpression.GenerateInstructions(instructions, ExpressionInstructionsType.Basic | ExpressionInstructionsType.LoadValue);
				Conversions.GenerateInstructions(ValueExpression, Type.TypeDeclaration, instructions);
				instructions.Add(InstructionCode.StoreLocal, Index);
			}
		}
	}

	/// <summary>
	/// The iteration variable of a foreach: it has no initializer, and the foreach generator stores
	/// each element into it.
	/// </summary>
	internal class ForeachStatementIterationVariableNode : LocalVariableDeclarationNode {
		public ForeachStatementIterationVariableNode(string name, TypeReferenceNode type)
			: base(name, type, null) {
		}
	}

	internal class BreakableStatementNode : StatementNode {
		#region Semantic analysis
		/// <summary>
		/// The default ignores break; ForeachStatementNode overrides it to record that a break
		/// makes the loop's end point reachable.
		/// </summary>
		public virtual void SetBreakUsed() { }
		#endregion
	}

	internal class IterationStatementNode : BreakableStatementNode {
		protected StatementNode statement;

		public StatementNode Statement {
			get {
				return statement;
			}
		}
	}

	internal class ForeachStatementNode : IterationStatementNode {

		/// <summary>
		/// Scope created for the iteration variable and the body as a child of the enclosing scope,
		/// so the variable is not visible after the loop.
		/// </summary>
		private SymbolTable symbolTable;

		private ExpressionNode collection;
		private LocalVariableDeclarationNode iterationVariable;
		private bool breakUsed;
		/// <summary>
		/// These three are filled in by CheckCollection, and GenerateInstructions dereferences all
		/// of them, so generation relies on an analysis without errors.
		/// </summary>
		private MethodDeclarationNode getEnumeratorMethod;
		private MethodDeclarationNode moveNextMethod;
		private PropertyAccessorDeclarationNode currentGetAccessor;


		public ForeachStatementNode(TypeReferenceNode type, string name, ExpressionNode collection, StatementNode statement) {
			iterationVariable = new ForeachStatementIterationVariableNode(name, type);
			iterationVariable.Position = type.Position;
			this.collection = collection;
			this.statement = statement;
		}

		public LocalVariableDeclarationNode IterationVariable {
			get {
				return iterationVariable;
			}
		}

		public ExpressionNode Collection {
			get {
				return collection;
			}
		}

		#region Semantic analysis
		/// <summary>
		/// Opens the loop scope, declares the iteration variable, analyzes the collection, then
		/// checks the enumerator pattern and the element conversion only if nothing failed so far.
		/// After that it analyzes the body with this loop as both iteration and break target, and
		/// finally reverts assignments made inside the body.
		/// </summary>
		public override void AnalyzeExecutableCode(FunctionMemberNode containingMember, SymbolTable containingDeclarationSpace,
			IterationStatementNode iterationStatement, BreakableStatementNode breakableStatement) {

			breakUsed = false;

			symbolTable = new SymbolTable(containingDeclarationSpace);
			containingDeclarationSpace = symbolTable;

			base.AnalyzeExecutableCode(containingMember, containingDeclarationSpace, iterationStatement, breakableStatement);

			iterationVariable.AnalyzeExecutableCode(containingMember, containingDeclarationSpace, this, this);
			if (iterationVariable.Erroneous)
				erroneous = true;
			collection.AnalyzeExecutableCode(containingMember, containingDeclarationSpace);
			// Marking the iteration variable assigned before the snapshot keeps it out of the
			// reverted list and lets the body read it.
			iterationVariable.DefiniteAssignmentState = DefiniteAssignmentState.Assigned;
			AddUnassignedVariablesAtEndPoint(containingMember.LocalDeclarations);
			if (collection.Erroneous)
				erroneous = true;

			if (!erroneous) {
				TypeReferenceNode enumeratorElementType = CheckCollection(containingMember.TypeDeclaration);
				// The element conversion only needs to be explicit because foreach casts each
				// element; for example an object-typed Current with an int iteration variable
				// passes when an explicit object-to-int conversion exists.
				if (enumeratorElementType != null)
					if (Conversions.CanExplicitlyConvert(enumeratorElementType.TypeDeclaration, iterationVariable.Type.TypeDeclaration) == ConversionType.NotPossible)
						AddError(CompilerErrorCode.CannotExplicitlyConvertTypes, enumeratorElementType.TypeDeclaration, iterationVariable.Type.TypeDeclaration);
			}
			// The body is reachable exactly when the loop is; an unreachable body is reported here
			// unless it is a block.
			statement.Reachable = reachable;
			if (!statement.Reachable && !(statement is BlockStatementNode))
				AddError(statement.Position, CompilerErrorCode.UnreachableCodeDetected);
			statement.AnalyzeExecutableCode(containingMember, containingDeclarationSpace, this, this);
			if (statement.Erroneous)
				erroneous = true;
			CorrectVariablesAssignmentState();
			// A foreach can finish after zero iterations, so its end is reachable whenever the
			// statement is, or when a break targets it.
			endPointReachable = breakUsed || reachable;
		}

		/// <summary>
		/// Looks up each member as seen from containingType. It needs a non-static GetEnumerator
		/// with no parameters that returns a non-void type; on that type a non-static MoveNext with
		/// no parameters that returns bool; and a non-static Current property with a get accessor.
		/// Overload resolution with no arguments must leave exactly one candidate, so no match or
		/// an ambiguity counts as missing. It returns Current's type, or null after reporting the
		/// first member that fails.
		/// </summary>
		private TypeReferenceNode CheckCollection(TypeDeclarationNode containingType) {
			TypeDeclarationNode enumeratorType = null;
			TypeDeclarationNode collectionType = collection.Type.TypeDeclaration;
			TypeMemberDeclarationNode memberNode = collectionType.MemberLookup("GetEnumerator", containingType);
			if (memberNode != null && memberNode.DeclarationType == DeclarationType.MethodGroup) {
				List<IOverloadable> overloadedAlternatives = MiniCSharpSematicRules.OverloadResolution((((MethodGroupNode)memberNode).Methods).ToArray(), new List<ArgumentNode>());
				if (overloadedAlternatives.Count == 1) {
					getEnumeratorMethod = (MethodDeclarationNode)overloadedAlternatives[0];
					if (!getEnumeratorMethod.OtherModifiers.Contains(TypeMemberModifier.Static)) {
						// Resolves GetEnumerator's return type so that its TypeDeclaration can be
						// read.
						getEnumeratorMethod.Type.AnalyzeType();
						enumeratorType = getEnumeratorMethod.Type.TypeDeclaration;
					}
				}
			}
			if (enumeratorType == null || enumeratorType.Name == "void") {
				AddError(CompilerErrorCode.ForeachStatementCannotOperateOnCollection, collection.Type.TypeDeclaration, collection.Type.TypeDeclaration, "GetEnumerator");
				return null;
			}

			memberNode = enumeratorType.MemberLookup("MoveNext", containingType);
			if (memberNode != null && memberNode.DeclarationType == DeclarationType.MethodGroup) {
				List<IOverloadable> overloadedAlternatives = MiniCSharpSematicRules.OverloadResolution(((MethodGroupNode)memberNode).Methods.ToArray(), new List<ArgumentNode>());
				if (overloadedAlternatives.Count == 1) {
					moveNextMethod = (MethodDeclarationNode)overloadedAlternatives[0];
					// A static MoveNext or one that does not return bool is dropped, so the null
					// check below reports it like a missing method.
					if (moveNextMethod.OtherModifiers.Contains(TypeMemberModifier.Static) || moveNextMethod.Type.TypeDeclaration.Name != "bool")
						moveNextMethod = null;
				}
			}
			if (moveNextMethod == null) {
				AddError(CompilerErrorCode.ForeachStatementCannotOperateOnCollection, collection.Type.TypeDeclaration, enumeratorType, "MoveNext");
				return null;
			}


			memberNode = enumeratorType.MemberLookup("Current", containingType);
			if (memberNode != null && memberNode.DeclarationType == DeclarationType.Property) {
				PropertyDeclarationNode property = (PropertyDeclarationNode)memberNode;
				if (property.GetAccessor != null && !property.OtherModifiers.Contains(TypeMemberModifier.Static)) {
					currentGetAccessor = property.GetAccessor;
					return property.Type;
				}
			}
			AddError(CompilerErrorCode.ForeachStatementCannotOperateOnCollection, collection.Type.TypeDeclaration, enumeratorType, "Current");
			return null;
		}

		public override void SetBreakUsed() {
			breakUsed = true;
		}
		#endregion

		#region IInstructionGenerator Members

		public override void GenerateInstructions(InstructionSequence instructions) {
			// A foreach extracts the enumerator from the collection
			// (using GetEnumerator()) and iterates through it: MoveNext
			// moves to the next element and Current returns it
			TempVariable enumeratorVariable = new TempVariable();
			// A hidden local keeps the enumerator across iterations; registering it with the
			// function member gives it the slot index used below.
			instructions.FunctionMember.AddLocalVariable(enumeratorVariable);
			collection.GenerateInstructions(instructions, ExpressionInstructionsType.Basic | ExpressionInstructionsType.LoadValue);
			// A virtual or abstract GetEnumerator is called with CallVirtual so the runtime type's
			// override runs; any other method gets a direct Call. MoveNext and Current below
			// follow the same rule.
			if (getEnumeratorMethod.OtherModifiers.Contains(TypeMemberModifier.Virtual) ||
					getEnumeratorMethod.OtherModifiers.Contains(TypeMemberModifier.Abstract))
				instructions.Add(InstructionCode.CallVirtual, getEnumeratorMethod);
			else
				instructions.Add(InstructionCode.Call, getEnumeratorMethod);

			instructions.Add(InstructionCode.StoreLocal, enumeratorVariable.Index);
			// Saves the enclosing loop's labels so that break and continue inside this body target
			// this loop, and restores them after the loop.
			InstructionLabel oldEndLabel = instructions.BreakLabel;
			InstructionLabel oldBeginLabel = instructions.ContinueLabel;
			instructions.ContinueLabel = instructions.CreateLabel();
			instructions.BreakLabel = instructions.CreateLabel();
			// The continue label sits at the loop head, so both continue and the normal end of an
			// iteration run MoveNext again.
			instructions.PlaceLabel(instructions.ContinueLabel);
			instructions.Add(InstructionCode.LoadLocal, enumeratorVariable.Index);
			if (moveNextMethod.OtherModifiers.Contains(TypeMemberModifier.Virtual) || moveNextMethod.OtherModifiers.Contains(TypeMemberModifier.Abstract))
				instructions.Add(InstructionCode.CallVirtual, moveNextMethod);
			else
				instructions.Add(InstructionCode.Call, moveNextMethod);

			// A false (zero) result from MoveNext jumps past the loop.
			instructions.Add(InstructionCode.BranchIfZeroOrNull, instructions.BreakLabel);
			instructions.Add(InstructionCode.LoadLocal, enumeratorVariable.Index);
			if (currentGetAccessor.OtherModifiers.Contains(TypeMemberModifier.Virtual) || currentGetAccessor.OtherModifiers.Contains(TypeMemberModifier.Abstract))
				instructions.Add(InstructionCode.CallVirtual, currentGetAccessor);
			else
				instructions.Add(InstructionCode.Call, currentGetAccessor);

			// Converts the value of Current from the property's type to the iteration variable's
			// type before storing it, mirroring the explicit conversion checked during analysis.
			Conversions.GenerateInstructions(currentGetAccessor.Property.Type.TypeDeclaration, iterationVariable.Type.TypeDeclaration, instructions);
			instructions.Add(InstructionCode.StoreLocal, iterationVariable.Index);
			statement.GenerateInstructions(instructions);
			instructions.Add(InstructionCode.Branch, instructions.ContinueLabel);
			instructions.PlaceLabel(instructions.BreakLabel);
			instructions.BreakLabel = oldEndLabel;
			instructions.ContinueLabel = oldBeginLabel;
		}
		#endregion
	}

	internal class NoTokenValueNode : ProgramNode {
		public NoTokenValueNode() { }
	}

	// represents an identifier name for NameNodes
	internal class IdentifierNode : ProgramNode {

		private string symbol;

		public IdentifierNode(string symbol) {
			this.symbol = symbol;
		}

		public string Symbol {
			get {
				return symbol;
			}
		}
	}

	[Serializable]
	internal abstract class ExpressionNode : ProgramNode {

		/// <summary>
		/// May be null; the base AnalyzeExecutableCode then does nothing.
		/// </summary>
		[NonSerialized]
		protected TypeReferenceNode type;

		// If an expression can be evaluated at a compile time, the value is stored here
		[NonSerialized]
		protected LiteralNode constantValue;

		/// <summary>
		/// Starts as Value; literals set Value again in their own analysis.
		/// </summary>
		[NonSerialized]
		private ExpressionClassification classification = ExpressionClassification.Value;

		public ExpressionNode(TypeReferenceNode type) {
			this.type = type;
		}

		public ExpressionNode() { }

		public TypeReferenceNode Type {
			get {
				return type;
			}
		}

		public ExpressionClassification Classification {
			get {
				return classification;
			}
			set {
				classification = value;
			}
		}

		public LiteralNode ConstantValue {
			get {
				return constantValue;
			}
		}

		public virtual bool IsStatementExpression {
			get {
				return false;
			}
		}

		#region Semantic analysis
		public virtual void SetObtainingValue(bool val) {
		}

		public virtual void SetMustBeFinal(bool val) {
		}

		/// <summary>
		/// Resolves the expression type and analyzes the constant value, except when the constant
		/// is the node itself, as with literals, which avoids analyzing a node from inside its own
		/// analysis.
		/// </summary>
		public virtual void AnalyzeExecutableCode(TypeMemberDeclarationNode containingMember, SymbolTable containingDeclarationSpace) {
			if (type != null) {
				type.AnalyzeType();

				if (constantValue != null && constantValue != this)
					constantValue.AnalyzeExecutableCode(containingMember, containingDeclarationSpace);

				if (type.Erroneous)
					erroneous = true;
			}
		}
		#endregion

		public virtual void GenerateInstructions(InstructionSequence instructions, ExpressionInstructionsType type) {
		}

		/// <summary>
		/// Counts the values that locate an assignable target. An array element counts its indexes
		/// plus the array, so a[i, j] gives 3. An instance property or instance field counts 1 for
		/// the object. Locals, parameters, static members and every other classification count 0.
		/// </summary>
		protected static int GetDuplicateValuesCount(ExpressionNode expressionNode) {
			switch (expressionNode.Classification) {
				case ExpressionClassification.ElementAccess:
					ArrayElementAccessNode arrayElementAccess = expressionNode as ArrayElementAccessNode;
					return arrayElementAccess.Indexes.Count + 1;	// 1 for Variable element access expression
				case ExpressionClassification.PropertyAccess:
					if (((PropertyDeclarationNode)((NameAccessNode)expressionNode).Declaration).OtherModifiers.Contains(TypeMemberModifier.Static))
						return 0;
					return 1;
				case ExpressionClassification.Variable:
					DeclarationType declarationType = ((NameAccessNode)expressionNode).Declaration.DeclarationType;
					if (declarationType == DeclarationType.LocalVariable ||
							declarationType == DeclarationType.FormalParameter)
						return 0;
					FieldDeclarationNode field = ((NameAccessNode)expressionNode).Declaration as FieldDeclarationNode;
					if (field.OtherModifiers.Contains(TypeMemberModifier.Static))
						return 0;
					return 1;
				default:
					return 0;
			}
		}

		/// <summary>
		/// Returns the source spelling of an operator, or an empty string for a value with no case;
		/// the overloads below do the same for their own enums.
		/// </summary>
		protected static string OperatorToString(UnaryExpressionOperator expressionOperator) {
			switch (expressionOperator) 
			{
				case UnaryExpressionOperator.UnaryMinus:
					return "-";
				case UnaryExpressionOperator.UnaryPlus:
					return "+";
				case UnaryExpressionOperator.Increment:
					return "++";
				case UnaryExpressionOperator.Decrement:
					return "--";
				case UnaryExpressionOperator.Not:
					return "!";
				case UnaryExpressionOperator.BitwiseComplement:
					return "~";
				default:
					return "";
			}
		}

		protected static string OperatorToString(RightOuterExpressionOperator expressionOperator) {
			switch (expressionOperator) 
			{
				case RightOuterExpressionOperator.As:
					return "as";
				case RightOuterExpressionOperator.Is:
					return "is";
				default:
					return "";
			}
		}

		protected static string OperatorToString(BinaryExpressionOperator expressionOperator) {
			switch (expressionOperator) 
			{
				case BinaryExpressionOperator.BitwiseAnd:
					return "&";
				case BinaryExpressionOperator.BitwiseOr:
					return "|";
				case BinaryExpressionOperator.ConditionalAnd:
					return "&&";
				case BinaryExpressionOperator.ConditionalOr:
					return "||";
				case BinaryExpressionOperator.Devide:
					return "/";
				case BinaryExpressionOperator.Equality:
					return "==";
				case BinaryExpressionOperator.GreaterOrEqualThan:
					return ">=";
				case BinaryExpressionOperator.GreaterThan:
					return ">";
				case BinaryExpressionOperator.LessThan:
					return "<";
				case BinaryExpressionOperator.LessOrEqualThan:
					return "<=";
				case BinaryExpressionOperator.Minus:
					return "-";
				case BinaryExpressionOperator.Remainder:
					return "%";
				case BinaryExpressionOperator.Multiply:
					return "*";
				case BinaryExpressionOperator.NonEquality:
					return "!=";
				case BinaryExpressionOperator.Plus:
					return "+";
				case BinaryExpressionOperator.ShiftLeft:
					return "<<";
				case BinaryExpressionOperator.ShiftRight:
					return ">>";
				case BinaryExpressionOperator.Xor:
					return "^";
				default:
					return "";
			}
		}

		protected static string OperatorToString(AssignmentOperator assignmentOperator) {
			switch (assignmentOperator) {
				case AssignmentOperator.And:
					return "&=";
				case AssignmentOperator.Devide:
					return "/=";
				case AssignmentOperator.Minus:
					return "-=";
				case AssignmentOperator.Multiply:
					return "*=";
				case AssignmentOperator.Or:
					return "|=";
				case AssignmentOperator.Plus:
					return "+=";
				case AssignmentOperator.Remainder:
					return "%=";
				case AssignmentOperator.ShiftLeft:
					return "<<=";
				case AssignmentOperator.ShiftRight:
					return ">>=";
				case AssignmentOperator.Xor:
					return "^=";
				case AssignmentOperator.Simple:
					return "=";
				default:
					return "";
			}
		}
	}

	[Serializable]
	internal abstract class LiteralNode : ExpressionNode {

		/// <summary>
		/// The literal's value boxed as object, whatever its numeric type.
		/// </summary>
		public abstract object ValueAsObject {
			get;
		}

		public LiteralNode(TypeReferenceNode type)
			: base(type) {
		}

		#region Semantic analysis
		/// <summary>
		/// Forces the Value classification, resolves the literal's type through the base, then
		/// makes the literal its own ConstantValue.
		/// </summary>
		public override void AnalyzeExecutableCode(TypeMemberDeclarationNode containingMember, SymbolTable containingDeclarationSpace) {
			Classification = ExpressionClassification.Value;
			base.AnalyzeExecutableCode(containingMember, containingDeclarationSpace);
			constantValue = this;
		}
		#endregion
	}

	[Serializable]
	internal class ByteConstantNode : LiteralNode {

		private byte value;

		/// <summary>
		/// The type is referenced by its keyword name and resolved when the literal is analyzed.
		/// </summary>
		public ByteConstantNode(byte value)
			: base(new TypeReferenceNode("byte")) {
			this.value = value;
		}

		public byte Value {
			get {
				return value;
			}
		}

		public override object ValueAsObject {
			get {
				return value;
			}
		}

		#region IInstructionGenerator Members

		/// <summary>
		/// Emits one LoadConstant with the stored value and ignores the instruction-type flags; the
		/// other literal classes do the same.
		/// </summary>
		public override void GenerateInstructions(InstructionSequence instructions, ExpressionInstructionsType type) {
			instructions.Add(InstructionCode.LoadConstant, value);
		}
		#endregion // IInstructionGenerator Members

		#region Overrides

		/// <summary>
		/// Equality needs both the same literal class and the same value, so ByteConstantNode(1)
		/// does not equal IntLiteralNode(1); GetHashCode hashes the same value, which keeps both
		/// methods consistent.
		/// </summary>
		public override bool Equals(object obj) {
			ByteConstantNode constant = obj as ByteConstantNode;
			return constant != null && constant.Value == Value;
		}

		public override int GetHashCode() {
			return value.GetHashCode();
		}

		public override string ToString() {
			return value.ToString();
		}
		#endregion // Overrides
	}

	[Serializable]
	internal class ShortConstantNode : LiteralNode {

		private short value;

		public ShortConstantNode(short value)
			: base(new TypeReferenceNode("short")) {
			this.value = value;
		}

		public short Value {
			get {
				return value;
			}
		}

		public override object ValueAsObject {
			get {
				return value;
			}
		}

		#region IInstructionGenerator Members

		public override void GenerateInstructions(InstructionSequence instructions, ExpressionInstructionsType type) {
			instructions.Add(InstructionCode.LoadConstant, value);
		}
		#endregion // IInstructionGenerator Members

		#region Overrides

		public override bool Equals(object obj) {
			ShortConstantNode constant = obj as ShortConstantNode;
			return constant != null && constant.Value == Value;
		}

		public override int GetHashCode() {
			return value.GetHashCode();
		}

		public override string ToString() {
			return value.ToString();
		}
		#endregion // Overrides
	}

	[Serializable]
	internal class IntLiteralNode : LiteralNode {

		private int value;

		public IntLiteralNode(int value)
			: base(new TypeReferenceNode("int")) {
			this.value = value;
		}

		public int Value {
			get {
				return value;
			}
		}

		public override object ValueAsObject {
			get {
				return value;
			}
		}

		#region IInstructionGenerator Members

		public override void GenerateInstructions(InstructionSequence instructions, ExpressionInstructionsType type) {
			instructions.Add(InstructionCode.LoadConstant, value);
		}
		#endregion // IInstructionGenerator Members

		#region Overrides

		public override bool Equals(object obj) {
			IntLiteralNode constant = obj as IntLiteralNode;
			return constant != null && constant.Value == Value;
		}

		public override int GetHashCode() {
			return value.GetHashCode();
		}

		public override string ToString() {
			return value.ToString();
		}
		#endregion // Overrides
	}

	[Serializable]
	internal class LongLiteralNode : LiteralNode {

		private long value;

		public LongLiteralNode(long value)
			: base(new TypeReferenceNode("long")) {
			this.value = value;
		}

		public long Value {
			get {
				return value;
			}
		}

		public override object ValueAsObject {
			get {
				return value;
			}
		}

		#region IInstructionGenerator Members

		public override void GenerateInstructions(InstructionSequence instructions, ExpressionInstructionsType type) {
			instructions.Add(InstructionCode.LoadConstant, value);
		}
		#endregion // IInstructionGenerator Members

		#region Overrides

		public override bool Equals(object obj) {
			LongLiteralNode constant = obj as LongLiteralNode;
			return constant != null && constant.Value == Value;
		}

		public override int GetHashCode() {
			return value.GetHashCode();
		}

		public override string ToString() {
			return value.ToString();
		}
		#endregion // Overrides
	}

	[Serializable]
	internal class FloatLiteralNode : LiteralNode {

		private float value;

		public FloatLiteralNode(float value)
			: base(new TypeReferenceNode("float")) {
			this.value = value;
		}

		public float Value {
			get {
				return value;
			}
		}

		public override object ValueAsObject {
			get {
				return value;
			}
		}

		#region IInstructionGenerator Members

		public override void GenerateInstructions(InstructionSequence instructions, ExpressionInstructionsType type) {
			instructions.Add(InstructionCode.LoadConstant, value);
		}
		#endregion // IInstructionGenerator Members

		#region Overrides

		/// <summary>
		/// Compares with ==, so a literal holding NaN is not equal to another NaN literal.
		/// </summary>
		public override bool Equals(object obj) {
			FloatLiteralNode constant = obj as FloatLiteralNode;
			return constant != null && constant.Value == Value;
		}

		public override int GetHashCode() {
			return value.GetHashCode();
		}

		public override string ToString() {
			return value.ToString();
		}
		#endregion // Overrides
	}
}
