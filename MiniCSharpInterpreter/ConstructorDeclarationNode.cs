/*
 * Holds a constructor declaration and carries it through declaration analysis, executable-code
 * analysis and instruction generation. The constructor builds a parameter list and a
 * parameter-only symbol table from the parsed declarator. AnalyzeDeclaration numbers and registers
 * the parameters, then checks the name and modifiers. AnalyzeExecutableCode analyzes parameters,
 * the initializer and the body, and supplies an implicit base() for instance constructors without
 * an initializer. GenerateInstructions emits field initializers, then the initializer call, then
 * the inherited generation. Static constructors take a separate path and may have no parameters,
 * access modifier or initializer.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace MiniCSharpInterpreter
{
    [Serializable]
    class ConstructorDeclarationNode : FunctionMemberNode, IOverloadable 
    {
        [NonSerialized]
        private ConstructorInitializerNode constructorInitializer;

        public ConstructorDeclarationNode(ConstructorDeclaratorNode decl, BlockStatementNode body)
            : base(decl.Name, new TypeReferenceNode("void"), DeclarationType.Constructor)
        {
            // In the compiler's special mode the prefix is removed, so "SPECIALNAME_Foo" becomes
            // "Foo" before AnalyzeDeclaration compares it with the class name.
            if (MiniCSharpCompiler.CurrentCompiler.SpecialMode && name.StartsWith("SPECIALNAME_"))
                name = name.Substring("SPECIALNAME_".Length);

            // A new table with a null parent that holds only the parameters, which are inserted
            // during AnalyzeDeclaration.
            symbolTable = new SymbolTable(null);
            formalParameters = new List<FormalParameterNode>();
            if (decl.FormalParameters != null)
                foreach (FormalParameterNode fp in decl.FormalParameters)
                    formalParameters.Add(fp);
            // This may be null. AnalyzeExecutableCode later replaces a null with an implicit
            // base() for instance constructors of most types.
            constructorInitializer = decl.ConstructorInitializer;
            this.body = body;
        }

        public ConstructorInitializerNode ConstructorInitializer { get { return constructorInitializer; } }
        
        /// <summary>
        /// Parameters match when type names agree in order; a plain parameter against ref or out
        /// also counts as different.
        /// </summary>
        public bool HasSameSignatureAs(ConstructorDeclarationNode other)
        {
            // Only type names and the presence of any modifier are compared. As a result, ref and
            // out in the same position match, while int and ref int do not.
            if (FormalParameters.Count != other.formalParameters.Count)
                return false;
            for (int i = 0; i < FormalParameters.Count; i++)
            {
                FormalParameterNode a = FormalParameters[i];
                FormalParameterNode b = other.FormalParameters[i];
                if ((a.Type.Name != b.Type.Name)
                    || ((a.Modifier == ParameterModifier.None) != (b.Modifier == ParameterModifier.None)))
                    return false;
            }
            return true;
        }

        public override void AnalyzeDeclaration()
        {
            if (Name != TypeDeclaration.Name)
                AddError(CompilerErrorCode.AConstructorMustHaveSameNameAsClass);

            // Instance constructors start numbering parameters at 1 because argument 0 is the
            // object; GenerateInstructions loads argument 0 for field stores. For example, (int a,
            // int b) gives a=1 and b=2, or a=0 and b=1 when static.
            int index = 0;
            if (!OtherModifiers.Contains(TypeMemberModifier.Static))
                index++;
            foreach (FormalParameterNode fp in formalParameters)
            {
                fp.Index = index++;
                fp.AnalyzeDeclaration();
                // An erroneous parameter is not inserted. A duplicate name makes Insert return
                // false and is reported at the parameter's position.
                if (fp.Erroneous) erroneous = true;
                else if (!symbolTable.Insert(fp))
                    AddError(fp.Position, CompilerErrorCode.TheParameterNameIsDuplicate, fp.Name);
            }

            // Any failure so far skips the member-name check and all modifier checks.
            if (Erroneous) return;  // cannot go further

            if (!((ClassDeclarationNode)TypeDeclaration).CheckClassMemberName(this))
            {
                erroneous = true;
                return;
            }
            
            // Static is the only other modifier accepted. Any other modifier is reported under its
            // lowercase name, for example "virtual".
            foreach (TypeMemberModifier m in OtherModifiers)
            {
                switch (m)
                {
                    case TypeMemberModifier.Static:
                        break;
                    default:
                        AddError(CompilerErrorCode.SpecifiedModifierIsNotValidForThisItem, m.ToString().ToLower());
                        break;
                }
            }

            if (!OtherModifiers.Contains(TypeMemberModifier.Static))
            {
                // An instance constructor without an access modifier becomes private.
                if (protectionModifier == TypeMemberModifier.None)
                    protectionModifier = TypeMemberModifier.Private;
            }
            else
            {
                if (ConstructorInitializer != null)
                    AddError(CompilerErrorCode.StaticConstructorCannotHaveInitializer, this);
                if (FormalParameters.Count > 0)
                    AddError(CompilerErrorCode.AStaticConstructorMustBeParameterless, this);
                if (protectionModifier != TypeMemberModifier.None)
                    AddError(CompilerErrorCode.AccessModifiersNotAllowedOnStaticConstructors, this);
            }
        }

        public override void AnalyzeExecutableCode()
        {
            base.AnalyzeExecutableCode();
            foreach (FormalParameterNode fp in formalParameters)
            {
                fp.AnalyzeExecutableCode(this, symbolTable);
                if (fp.Erroneous) erroneous = true;
            }

            // implicit initializer
            if (constructorInitializer == null && !OtherModifiers.Contains(TypeMemberModifier.Static)
                && TypeDeclaration.Name != "object" && TypeDeclaration.Name != "void")
            {
                // The implicit base() reports its errors at the constructor.
                constructorInitializer = new ConstructorInitializerNode(ConstructorInitializerType.Base, null);
                constructorInitializer.Position = Position;
            }

            if (constructorInitializer != null)
            {
                // The initializer is analyzed against the constructor's parameter table and with
                // the constructor as its containing member.
                constructorInitializer.AnalyzeExecutableCode(this, symbolTable);
                if (constructorInitializer.Erroneous) erroneous = true;
            }

            localVariablesCount = 0;
            if (Body != null)
            {
                // The body is marked reachable before it is analyzed, so the body is the entry
                // point for reachability checks of the statements inside it.
                Body.Reachable = true;
                Body.AnalyzeExecutableCode(this, symbolTable, null, null);
                if (Body.Erroneous) erroneous = true;
                // This runs only after the whole body has been analyzed.
                CheckLocalDeclarationsOnReturn();
            }
        }

        public override void GenerateInstructions()
        {
            // Field initializers run first, before the base initializer and the body (a
            // constructor with a this initializer leaves them to the one it calls); instance
            // constructors set only instance fields, static constructors only static fields.
            foreach (FieldDeclarationNode field in ((ClassDeclarationNode)TypeDeclaration).Fields)
            {
                // A field without an initializer emits nothing here. A static field instead
                // receives its default value when the runtime sets up static fields.
                if (field.ValueExpression != null)
                {
                    if (!field.OtherModifiers.Contains(TypeMemberModifier.Static)
                        && !OtherModifiers.Contains(TypeMemberModifier.Static))
                    {
                        if (ConstructorInitializer != null && ConstructorInitializer.Type == ConstructorInitializerType.This)
                            continue;
                        // The object reference is pushed before the value, so StoreField finds the
                        // object under the converted value and uses field.Index as the slot.
                        Instructions.Add(InstructionCode.LoadArgument, 0);
                        field.ValueExpression.GenerateInstructions(Instructions, ExpressionInstructionsType.Basic
                                    | ExpressionInstructionsType.LoadValue);
						// The value is converted to the field's declared type before it is stored,
						// exactly as at the static store below.
						Conversions.GenerateInstructions(field.ValueExpression, field.Type.TypeDeclaration, Instructions);
                        Instructions.Add(InstructionCode.StoreField, field.Index);
                    }
                    else if (field.OtherModifiers.Contains(TypeMemberModifier.Static)
                        && OtherModifiers.Contains(TypeMemberModifier.Static))
                    {
                        field.ValueExpression.GenerateInstructions(Instructions, ExpressionInstructionsType.Basic
                                  | ExpressionInstructionsType.LoadValue);
						Conversions.GenerateInstructions(field.ValueExpression, field.Type.TypeDeclaration, Instructions);
                        // A static store needs no object reference and takes the field node itself
                        // as its operand.
                        Instructions.Add(InstructionCode.StoreStaticField, field);
                    }
                }
            }
            // The initializer call comes after this class's field initializers and before the
            // inherited generation that follows.
            if (ConstructorInitializer != null)
                ConstructorInitializer.GenerateInstructions(Instructions);
            base.GenerateInstructions();
        }


        public override string ToString()
        {
            StringBuilder sb = new StringBuilder(base.ToString());
            sb.Append("(");
            bool first = true;
            // Parameters are joined with commas and no spaces, each with its out, ref or params
            // prefix, for example "(int,ref string)".
            foreach (FormalParameterNode fp in FormalParameters)
            {
                if (first) first = false;
                else sb.Append(",");
                if (fp.Modifier == ParameterModifier.Out)
                    sb.Append("out ");
                if (fp.Modifier == ParameterModifier.Ref)
                    sb.Append("ref ");
                if (fp.ParameterType == FormalParameterType.ParameterArray)
                    sb.Append("params ");
                sb.Append(fp.Type.Name);
            }
            sb.Append(")");
            return sb.ToString();
        }
    }
}
