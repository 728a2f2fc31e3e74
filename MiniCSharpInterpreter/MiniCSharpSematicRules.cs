using System;
using System.Collections.Generic;
namespace MiniCSharpInterpreter {	
	internal class MiniCSharpSematicRules {
		/// <summary>
		/// Keeps only the best applicable candidates. Several results mean the call is ambiguous,
		/// and an empty list means nothing applies.
		/// </summary>
		public static List<IOverloadable> OverloadResolution(IList<IOverloadable> candidates, IList<ArgumentNode> arguments) {
			List<IOverloadable> applicableFunctionMembers = new List<IOverloadable>(); 
			int result;
			//* v each candidate determine applicability v *//
			foreach(IOverloadable candidate in candidates) {
				if(IsApplicable(candidate, arguments, candidates, candidate.Name) != FunctionMemberApplicableType.NotApplicable) {
					//* fm is applicable candidate *//
					result = 0;
					
					for(int i = 0; i < applicableFunctionMembers.Count; i++) {
						//* loop through already selected candidates *//
						result = CompareApplicability(candidate.FormalParameters, applicableFunctionMembers[i].FormalParameters, arguments);
						if(result > 0) {
							//* candidate is better *//
							applicableFunctionMembers.Clear();
							break;
						}
						else if(result == 0) {
							//* candidate is not worse - therefore it is to be added to best *//
							break;
						}
						//* else it is already selected candidate is better *//
						//* without change of result candidate will be compared against next selected candidate *//
					}
					//* candidate should be added to set of best candidates? *//  
					if(result >= 0) {
						applicableFunctionMembers.Add(candidate);
					}
				}
			}
			return applicableFunctionMembers;
		}
		public static FunctionMemberApplicableType IsApplicable(IOverloadable method, IList<ArgumentNode> arguments) {
			return IsApplicable(method, arguments, null, null);
		}
		/// <summary>
		/// Tries the normal form first. Then, if the last parameter is a params array, it tries the
		/// expanded form, which otherMethods can veto.
		/// </summary>
		public static FunctionMemberApplicableType IsApplicable(IOverloadable method, IList<ArgumentNode> arguments, IList<IOverloadable> otherMethods, string name) {
			bool applicable = true;
			if(method.FormalParameters.Count != arguments.Count) {
				applicable = false;
			} 
			//* check normal form *//
			if(applicable) {
				for(int i = 0; i < method.FormalParameters.Count; i++) {
					if(!ParameterArgumentMatch(method.FormalParameters[i], arguments[i])) {
						applicable = false;
						break;
					}
				}
			}
			//* is expanded form possible *//
			bool possibleExpandedForm = (method.FormalParameters.Count > 0 && 
				method.FormalParameters[method.FormalParameters.Count -1].ParameterType == FormalParameterType.ParameterArray);
			if(applicable) {
				//* normal form is possible ( means also ordinary parameters were matched ) *//
				return FunctionMemberApplicableType.ApplicableInNormalForm;
			}
			else if(!applicable && !possibleExpandedForm) {
				//* normal form is not possible and expanded form is not declared for method *//
				return FunctionMemberApplicableType.NotApplicable;
			}
			//* normal form is not possible but we still can have expanded form version of applicability *//
			//* if argument count does not match for expanded form return *//
			if(arguments.Count < method.FormalParameters.Count - 1) {
				return FunctionMemberApplicableType.NotApplicable;
			}
			//* from this point we can be sure that expanded form is a candidat - let's check it *//
			applicable = true;
			TypeReferenceNode paramArrElemType = ((ArrayDeclarationNode)method.FormalParameters[method.FormalParameters.Count -1 ].Type.TypeDeclaration).ElementType;
			// Every argument at or beyond the params position is matched against the array's
			// element type.
			FormalParameterNode dummy = new FormalParameterNode(ParameterModifier.None, paramArrElemType, "p");
			for(int i = 0; i < arguments.Count; i++) {
				FormalParameterNode fp = (i < method.FormalParameters.Count -1) ? method.FormalParameters[i] : dummy;
				if(!ParameterArgumentMatch(fp, arguments[i])) {
					applicable = false;
					break;
				}
			}
			//* is expanded form applicable - if not we're done - not applicable *//
			if(!applicable) {
				return FunctionMemberApplicableType.NotApplicable;
			}
			//* two candidates for overloading ? *//
			if(otherMethods != null) {
				int index;
				bool expandedFormConflict;
				FormalParameterNode a, b;
				foreach(IOverloadable overload in otherMethods) {
					//* is this inspected candidate itself *//
					if(method != overload
						&& overload.Name == name 
						&& overload.FormalParameters.Count == arguments.Count) {
						expandedFormConflict = true;
						
						for(index = 0; index < overload.FormalParameters.Count -1 ; index++) {
							a = (index < method.FormalParameters.Count) ? method.FormalParameters[index] : dummy;
							b = overload.FormalParameters[index];
							if(a.Type.TypeDeclaration != b.Type.TypeDeclaration || a.Modifier != b.Modifier) {
								expandedFormConflict = false;
								break;
							}
						}
						//* matching functions conflict all formal parameters but the last are matching *//
						if(expandedFormConflict) {
							applicable = false;
							break;
						}
					}
				}
			}
			if(!applicable) {
				return FunctionMemberApplicableType.NotApplicable;
			}
			return FunctionMemberApplicableType.ApplicableInExpandedForm;
		}
		/// <summary>
		/// A ref or out argument must have exactly the parameter's type, while a plain argument
		/// only needs an implicit conversion.
		/// </summary>
		static bool ParameterArgumentMatch(FormalParameterNode fp, ArgumentNode arg) {
			if(fp.Modifier != arg.Modifier) {
				return false;
			}
			if(fp.Modifier == ParameterModifier.None) {
				if(Conversions.CanImplicitlyConvert(arg.Expression, fp.Type.TypeDeclaration) == ConversionType.NotPossible) {
					return false;
				}
			}
			else {
				if(arg.Expression.Type.TypeDeclaration != fp.Type.TypeDeclaration) {
					return false;
				}
			}
			return true;
		}
		/// <summary>
		/// Returns 1 when first wins on at least one argument and loses on none, -1 for the
		/// reverse, and 0 otherwise.
		/// </summary>
		public static int CompareApplicability(IList<FormalParameterNode> first, IList<FormalParameterNode> second, IList<ArgumentNode> arguments) {
			int firstIsBetter = 0; int secondIsBetter = 0;			
			for(int i=0; i < arguments.Count && i < first.Count && i < second.Count; i++) {
				//* compare conversions: from argument[i] to first.Type and second.Type; null has no type of its own *//
				int result = CompareConversions(arguments[i].Expression is NullLiteralNode ? null : arguments[i].Expression.Type.TypeDeclaration, first[i].Type.TypeDeclaration, second[i].Type.TypeDeclaration);
				if(result > 0) {
					firstIsBetter ++;
				}
				if(result < 0) {
					secondIsBetter ++;
				}
			}
			//* ultimately decide which is better based on information gathered above *//
			if(firstIsBetter > 0 && secondIsBetter == 0) {
				return 1;
			}			
			if(secondIsBetter > 0 && firstIsBetter == 0) {
				return -1;
			}
			//* fallback position  *//
			return 0;
		}
		/// <summary>
		/// An exact match wins. Otherwise the target that converts implicitly to the other, but not
		/// back, is the more specific and wins.
		/// </summary>
		public static int CompareConversions(TypeDeclarationNode from, TypeDeclarationNode toFirst, TypeDeclarationNode toSecond) {
			if(toFirst == toSecond) {
				return 0;
			}
			if(from == toFirst) {
				return 1;
			}
			if(from == toSecond) {
				return -1;
			}
			bool firstConvert = (Conversions.CanImplicitlyConvert(toFirst, toSecond) != ConversionType.NotPossible);
			bool secondConvert = (Conversions.CanImplicitlyConvert(toSecond, toFirst) != ConversionType.NotPossible);
			if(firstConvert && !secondConvert) {
				return 1;
			}
			if(secondConvert && !firstConvert) {
				//* toSecond is better because it can be implicitly converted to toFirst *//
				return -1;
			} 
			return 0;
		}
	}
}
