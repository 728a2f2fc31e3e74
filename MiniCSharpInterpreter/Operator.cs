/*
 * Describes built-in operators as overloadable signatures. The base class turns type-name strings
 * into a return type and numbered formal parameters, so overload resolution can compare operators
 * like methods, and AnalyzeDeclaration resolves those names. The unary and binary subclasses add
 * an operator kind and two optional delegates: one folds constant operands at compile time, the
 * other emits runtime instructions. When a delegate is missing, the matching call returns null or
 * does nothing.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
namespace MiniCSharpInterpreter {
	internal abstract class Operator : ProgramNode, IOverloadable {
		public readonly TypeReferenceNode ReturnType;
		private List<FormalParameterNode> formalParameters;
		public Operator(string returnTypeName, params string[] parameterTypesNames) {
			ReturnType = new TypeReferenceNode(returnTypeName);
			formalParameters = new List<FormalParameterNode>(parameterTypesNames.Length);
			for(int i = 0; i < parameterTypesNames.Length; i++) {
				// The name is built by left-to-right string concatenation, so the first parameter
				// is named "par01" and the second "par11".
				FormalParameterNode p = new FormalParameterNode(ParameterModifier.None, new TypeReferenceNode(parameterTypesNames[i]), "par" + i + 1);
				p.Index = i;
				FormalParameters.Add(p);
			}
		}
		public abstract string Name { get; }
		public List<FormalParameterNode> FormalParameters { get { return formalParameters; } }
		/// <summary>
		/// Resolves every parameter type and then the return type. Any failure marks the operator
		/// erroneous, but every part is still analyzed, so each one reports its own error.
		/// </summary>
		public void AnalyzeDeclaration() {
			foreach(FormalParameterNode fp in FormalParameters) {
				fp.AnalyzeDeclaration();
				if(fp.Erroneous) {
					erroneous = true;
				}
			}
			ReturnType.AnalyzeType();
			if(ReturnType.Erroneous) {
				erroneous = true;
			}
		}
	}
	internal class UnaryOperator : Operator {
		private UnaryExpressionOperator operatorType;
		private UnaryOperatorCompileTimeImplementation compileTimeImpl;
		private GenerateInstructionsHandler generateInstructions;
		public UnaryOperator(UnaryExpressionOperator op, string returnTypeName, string parameterTypeName, UnaryOperatorCompileTimeImplementation impl, GenerateInstructionsHandler gen)
            : base(returnTypeName, parameterTypeName) {
			this.operatorType = op;
			compileTimeImpl = impl;
			this.generateInstructions = gen;
		}
		public UnaryExpressionOperator OperatorType { get { return operatorType; } }
		public override string Name { get { return operatorType.ToString(); } }
		public LiteralNode GetConstantValue(ExpressionNode expression) {
			if(compileTimeImpl != null) {
				try {
					// The constant operand is converted to the declared parameter type before the
					// delegate folds it. The resulting literal is then analyzed so that its type
					// is set.
					LiteralNode result = compileTimeImpl(Conversions.CompileTimeConversion(expression.ConstantValue, FormalParameters[0].Type.TypeDeclaration));
					result.AnalyzeExecutableCode(null, null);
					return result;
				}
				catch(OverflowException) {
					AddError(expression.Position, CompilerErrorCode.TheOperationOverflowsAtCompileTime);
				}
				catch(DivideByZeroException) {
					AddError(expression.Position, CompilerErrorCode.DivisionByConstantZero);
				}
				return null;
			}
			else {
				// no compile time implementation
				return null;
			}
		}
		public void GenerateInstructions(InstructionSequence instructions) {
			if(generateInstructions != null) {
				generateInstructions(instructions);
			}
		}
	}
	internal class BinaryOperator : Operator {
		private GenerateInstructionsHandler generateInstructions;
		private BinaryExpressionOperator operatorType;
		private BinaryOperatorCompileTimeImplementation compileTimeImpl;
		public BinaryOperator(BinaryExpressionOperator op, string returnTypeName, string parameter1TypeName, string parameter2TypeName, BinaryOperatorCompileTimeImplementation impl, GenerateInstructionsHandler gen)
            : base(returnTypeName, parameter1TypeName, parameter2TypeName) {
			operatorType = op;
			this.generateInstructions = gen;
			compileTimeImpl = impl;
		}
		public override string Name { get { return operatorType.ToString(); } }
		public BinaryExpressionOperator OperatorType { get { return operatorType; } }
		public LiteralNode GetConstantValue(ExpressionNode left, ExpressionNode right) {
			if(compileTimeImpl != null) {
				try {
					// Each operand is converted to its own parameter's type, and any folding error
					// is reported at the left operand's position.
					LiteralNode result = compileTimeImpl(Conversions.CompileTimeConversion(left.ConstantValue, FormalParameters[0].Type.TypeDeclaration),
						Conversions.CompileTimeConversion(right.ConstantValue, FormalParameters[1].Type.TypeDeclaration));
					result.AnalyzeExecutableCode(null, null);
					return result;
				}
				catch(OverflowException) {
					AddError(left.Position, CompilerErrorCode.TheOperationOverflowsAtCompileTime);
				}
				catch(DivideByZeroException) {
					AddError(left.Position, CompilerErrorCode.DivisionByConstantZero);
				}
				return null;
			}
			else {
				// no compile time implementation
				return null;
			}
		}
		public void GenerateInstructions(InstructionSequence instructions) {
			if(generateInstructions != null) {
				generateInstructions(instructions);
			}
		}
	}
}
