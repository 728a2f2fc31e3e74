/*
 * Resolves a bare identifier used as an expression. Lookup tries the local declaration space for
 * locals and parameters first, then the members of the containing type, then the global type
 * table, and otherwise reports that the name does not exist. For a member, it builds an implicit
 * qualifier, either this or the containing type's name, before handing off to the base name-access
 * analysis. A type name is classified as a type, with no value type.
 */
using System;
namespace MiniCSharpInterpreter
{
	internal class SimpleNameExpressionNode : NameAccessNode
	{
		public SimpleNameExpressionNode(string name) : base(null, name)
		{
		}
		
		public override void AnalyzeExecutableCode(
			TypeMemberDeclarationNode containingMember,
			SymbolTable containingDeclarationSpace)
		{    
			// first try local symbols
			if (containingDeclarationSpace != null)
			{
				// A member inserted by an earlier lookup is also found here; it skips the switch
				// and falls through to the member branch, because declaration is already set.
				declaration = containingDeclarationSpace.GetSymbol(name);
				if (declaration != null)
				{
					if (((ProgramNode)declaration).Erroneous)
						erroneous = true;
					switch (declaration.DeclarationType)
					{
						case DeclarationType.LocalVariable:
						case DeclarationType.LocalConstant:
							LocalDeclarationNode localDec = (LocalDeclarationNode)declaration;
							if (declaration.DeclarationType == DeclarationType.LocalConstant)
							{
								// A local constant becomes a value carrying its initializer's
								// compile-time value.
								this.Classification = ExpressionClassification.Value;
								this.constantValue = localDec.ValueExpression.ConstantValue;
							}
							else
								this.Classification = ExpressionClassification.Variable;
							// A foreach iteration variable is readable only, so it is classified
							// as a value rather than a variable.
							if (declaration is ForeachStatementIterationVariableNode)
								this.Classification = ExpressionClassification.Value;
							// Marking the value as read is what keeps
							// CheckLocalDeclarationsOnReturn from reporting the local as unused.
							if (obtainingValue)
								localDec.ValueEverUsed = true;
							this.type = localDec.Type;
							
							base.AnalyzeExecutableCode(containingMember, containingDeclarationSpace);
							return;
							
						case DeclarationType.FormalParameter:
							this.Classification = ExpressionClassification.Variable;
							this.type = ((FormalParameterNode)declaration).Type;
							
							base.AnalyzeExecutableCode(containingMember, containingDeclarationSpace);
							return;
					}
				}
			}

			// try member names
			if (declaration == null)
				declaration = containingMember.TypeDeclaration.MemberLookup(name, 
					containingMember.TypeDeclaration);
			if (declaration != null)
			{
				// The member is added to the local space, so later uses of the name in this scope
				// find it there.
				if (containingDeclarationSpace != null)
					containingDeclarationSpace.Insert(declaration);

				TypeMemberDeclarationNode memberDec = (TypeMemberDeclarationNode)declaration;
				// An implicit this is used only when both the member and the containing member are
				// non-static and the containing member is a constructor, method or property
				// accessor; otherwise the member is qualified by the type name.
				if (!memberDec.OtherModifiers.Contains(TypeMemberModifier.Static)
					&& !containingMember.OtherModifiers.Contains(TypeMemberModifier.Static)
					&& (containingMember.DeclarationType == DeclarationType.Constructor
					|| containingMember.DeclarationType == DeclarationType.Method
					|| containingMember.DeclarationType == DeclarationType.PropertyAccessor))
				{
					instanceOrType = new ThisAccessExpressionNode();
					instanceOrType.Position = this.Position;
				}
				else
					instanceOrType = new SimpleNameExpressionNode(containingMember.TypeDeclaration.Name);

				base.AnalyzeExecutableCode(containingMember, containingDeclarationSpace);
				return;
			}

			// try type names
			declaration = MiniCSharpCompiler.CurrentCompiler.TypeTable.GetType(name);
			// A name that matches a type yields a type classification with no value type; callers
			// such as return and for report it where a value is needed.
			if (declaration != null
				&& declaration.DeclarationType == DeclarationType.Type)
			{
				this.Classification = ExpressionClassification.Type;
				this.type = null;
				return;
			}

			// not found
			this.AddError(CompilerErrorCode.TheNameDoesNotExistInTheClass, name,
				containingMember.TypeDeclaration.Name);
		}

		public override string ToString()
		{
			return name;
		}
	}
}
