using System;
namespace MiniCSharpInterpreter {
	[Serializable]
	internal class TypeReferenceNode : ProgramNode {
		private string name;
		private TypeReferenceNode arrayElementType;
		/// <summary>
		/// A value of -1 marks a non-array reference, while the array constructor sets the rank
		/// count.
		/// </summary>
		private int ranks = -1; //* -1 is default *//
		private bool analyzed = false;
		[NonSerialized]
		private TypeDeclarationNode typeDeclaration = null;
		public TypeReferenceNode(string name) {	
			this.name = name;
		}
		//* used during parsing - ie LIST -> one element is one rank *//
		public TypeReferenceNode(TypeReferenceNode arrayType, int ranks) {
			arrayElementType = arrayType;
			this.ranks = ranks;
		}
		public string Name {
			get {
				if(name == null) {
					//* name was not given -> get computed array name *//
					//* used defined reference to array *//
					name = arrayElementType.Name + "[" + string.Join(",", new string[ranks]) + "]";
				}
				return name;
			}
		}
		public bool IsArray {
			get {	
				return ranks > 0;
			}
		}
		public TypeReferenceNode ArrayElementNode {
			get {
				return arrayElementType;
			}
		}
		public int RankCount {
			get {
				return ranks;
			}
		}		
		//* can be 'null' if called before successfull analyze *//
		public TypeDeclarationNode TypeDeclaration {
			get {
				if(typeDeclaration == null) {
					if(analyzed && !erroneous) {
						if(IsArray) {
							//* is array - get appropriate array declaration *//
							//* first add array declaration to typetable *//
							MiniCSharpCompiler.CurrentCompiler.TypeTable.Insert(
								new ArrayDeclarationNode(arrayElementType, ranks));
							//* type name is set in constructor - so paramerter name is not used here *//
								typeDeclaration = MiniCSharpCompiler.CurrentCompiler.TypeTable.GetType(Name);
								typeDeclaration.AnalyzeMembersDeclaration();
								typeDeclaration.AnalyzeDeclaration();
						}
						else {
							//* super simple - just return TypeDeclaration by name *//
							typeDeclaration = MiniCSharpCompiler.CurrentCompiler.TypeTable.GetType(name);
						}
					}
				}
				return typeDeclaration;
			}
		}
		//* this will add ArrayDeclarationNode to typetable - will be also called from FormalParameterNode *//
		public void AnalyzeType() {
			// Analysis runs only once, so repeated calls are harmless.
			if(!analyzed) {
				analyzed = true;
			}
			else {
				return;
			}
			if(ranks < 0) {
				//* not array type *//
				typeDeclaration = MiniCSharpCompiler.CurrentCompiler.TypeTable.GetType(name);
				if(typeDeclaration == null) {
					AddError(CompilerErrorCode.TheTypeCouldNotBeFound, name);
					//* so TypeRefNode will be analyzed but error is stored until somebody reparents it *//
					return;
				}
			}
			else {
				//* array type to be analyzed *//
				arrayElementType.AnalyzeType();
				if(!arrayElementType.Erroneous) {
					//* names might be different - but types are equal *//
					//* it might be "class" and "class[,]" or "class" and "class[,,]" or "class[]" and "class[,]" ... *//
					if(!arrayElementType.IsArray) {
						//* array of simple type - recursion stops here *//
						MiniCSharpCompiler.CurrentCompiler.TypeTable.Insert(new ArrayDeclarationNode(arrayElementType, ranks));
						typeDeclaration = MiniCSharpCompiler.CurrentCompiler.TypeTable.GetType(Name);
						typeDeclaration.AnalyzeMembersDeclaration();
						typeDeclaration.AnalyzeDeclaration();
					}
					else {
						//* jagged arrays are not allowed *//
						AddError(CompilerErrorCode.JaggedArraysNotSupported);
					}
				}
				else {
					//* error should already be reported in arrayElementType *//
					erroneous = true;
				}
			}
		}
		public override string ToString() {
			return Name;
		}
	}
}
