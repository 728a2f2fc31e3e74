/*
 * The get or set accessor of a property, compiled like a function member. SetProperty has to be
 * called before analysis, because the accessor's type, declaring type and modifiers all come from
 * the owning property. Declaration analysis gives a set accessor an implicit "value" parameter and
 * checks that a body is present or absent according to whether the property is abstract.
 * Executable analysis then checks the body and requires a get accessor to return on every path.
 */
using System;
using System.Collections.Generic;

namespace MiniCSharpInterpreter
{
    [Serializable]
    class PropertyAccessorDeclarationNode : VirtualFunctionMemberNode
    {

        public readonly PropertyAccessorType AccessorType;

        PropertyDeclarationNode property;

        /// <summary>
        /// The name is empty and the type null until SetProperty runs. A non-null body that is not
        /// a block statement fails this cast.
        /// </summary>
        public PropertyAccessorDeclarationNode(PropertyAccessorType type, ProgramNode body) :
            base("", null, DeclarationType.PropertyAccessor)
        {
            this.AccessorType = type;
            this.body = (BlockStatementNode) body;
            formalParameters = new List<FormalParameterNode>();
        }
        
        public PropertyDeclarationNode Property
        {
            get { return property; }
        }

        /// <summary>
        /// A get accessor takes the property's type, and a set accessor returns void.
        /// </summary>
        public void SetProperty(PropertyDeclarationNode prop)
        {
            this.property = prop;
            if (this.AccessorType == PropertyAccessorType.Get)
            {
                type = property.Type;
            }
            else if (AccessorType == PropertyAccessorType.Set)
            {
                type = new TypeReferenceNode("void");
            }
        }


        public override TypeDeclarationNode  TypeDeclaration
        {
            get 
            {
                if (Property == null) 
                    return null; 
                return Property.TypeDeclaration; 
            }
        }


        /// <summary>
        /// Static, abstract and other modifiers are taken from the property once it is set, so
        /// accessor checks follow the property's declaration.
        /// </summary>
        public override List<TypeMemberModifier> OtherModifiers
        {
            get
            {
                if (Property != null)
                    return Property.OtherModifiers;
                else
                    return base.OtherModifiers;
            } 
        }


        public override void AnalyzeDeclaration()
        {
            base.AnalyzeDeclaration();

            Type.AnalyzeType();
            erroneous |= Type.Erroneous;

            if (this.Erroneous)
                return;

            if (!((ClassDeclarationNode)TypeDeclaration).CheckClassMemberName(this))
            {
                this.erroneous = true;
                return;
            }

            // An accessor with no protection modifier defaults to private.
            if (protectionModifier == TypeMemberModifier.None)
            {
                protectionModifier = TypeMemberModifier.Private;
            }

            if (this.AccessorType == PropertyAccessorType.Set)
            {
                // Instance accessors give "value" index 1 and static ones give it index 0.
                FormalParameterNode valueParam = new FormalParameterNode(
                    ParameterModifier.None, Property.Type, "value");
                if (!this.OtherModifiers.Contains(TypeMemberModifier.Static))
                {
                    valueParam.Index = 1;
                }
                else
                {
                    valueParam.Index = 0;
                }
                                
                this.formalParameters.Add(valueParam);
                
                // The set accessor gets a fresh symbol table. A duplicate parameter name is
                // reported but does not stop analysis.
                symbolTable = new SymbolTable(null);
                foreach (FormalParameterNode par in this.formalParameters)
                {
                    par.AnalyzeDeclaration();
                    if (!symbolTable.Insert(par))
                    {
                        this.AddError(par.Position, CompilerErrorCode.TheParameterNameIsDuplicate, par.Name);
                    }
                }
            }

            if (Property.OtherModifiers.Contains(TypeMemberModifier.Abstract))
            {
                if (this.Body != null)
                {
                    this.AddError(CompilerErrorCode.MemberCannotDeclareBodyBecauseIsMarkedAbstract, this);
                }
            }
            else
            {
                // A missing body is tolerated in SpecialMode.
                if (this.Body == null && !MiniCSharpCompiler.CurrentCompiler.SpecialMode)
                    this.AddError(CompilerErrorCode.NonabstractMemberMustDeclareBody, this);
            }
        }


        public override void AnalyzeExecutableCode()
        {
            base.AnalyzeExecutableCode();

            foreach (FormalParameterNode fp in formalParameters)
            {
                fp.AnalyzeExecutableCode(this, symbolTable);
                if (fp.Erroneous)
                    erroneous = true;
            }
            
            if (this.Body != null)
            {
                this.Body.Reachable = true;
                this.Body.AnalyzeExecutableCode(this, symbolTable, null, null);
                erroneous |= this.Body.Erroneous;

                this.CheckLocalDeclarationsOnReturn();

                // This check runs only for get accessors with no earlier error; a reachable end of
                // the body means some path falls off without returning.
                if (!this.erroneous && this.AccessorType == PropertyAccessorType.Get && this.Body.EndPointReachable)
                {
                    this.AddError(this.Body.Position, CompilerErrorCode.NotAllCodePathsReturnAValue, this);
                }
            }
        }


        public override string ToString()
        {
            // The lower-cased accessor name is appended, giving, for example, ".get" or ".set"
            // after the property text.
            return Property.ToString()+"."+AccessorType.ToString().ToLower();
        }



    }
}
