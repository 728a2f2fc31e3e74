/*
 * Base for type declarations: it holds a type's name, base type reference, member list and virtual
 * function table. Analysis runs in three phases. AnalyzeMembersDeclaration analyzes the base
 * reference and each member's declaration. AnalyzeDeclaration analyzes the base type's declaration
 * first, recursively. AnalyzeExecutableCode analyzes member code and then generates instructions
 * when nothing is erroneous. MemberLookup resolves names across the base chain, DerivesFrom walks
 * that chain, and AppendEntryPoints collects valid Main methods.
 */
using MiniCSharpInterpreter;


namespace MiniCSharpInterpreter
{
    using System;
    using System.Collections.Generic;
    using System.Linq;


    [Serializable]
    internal abstract class TypeDeclarationNode : ProgramNode, INamedDeclaration
    {
        private TypeReferenceNode baseType;
        private List<TypeMemberDeclarationNode> memberDeclarations;
        protected bool analyzedDependently;
        protected VirtualFunctionMemberNode[] virtualFunctionMemberTable;

        private string name;

        protected TypeDeclarationNode(string name, DeclarationType declarationType, TypeReferenceNode baseType)
        {
            this.name = name;

            // In special mode, a "SPECIALNAME_" prefix is stripped, so SPECIALNAME_Foo is stored
            // as Foo.
            if (MiniCSharpCompiler.CurrentCompiler.SpecialMode && name.StartsWith("SPECIALNAME_"))
                this.name = name.Substring("SPECIALNAME_".Length);

            this.memberDeclarations = new List<TypeMemberDeclarationNode>();
            this.baseType = baseType;

            // add base type object for C# classes
            if (baseType == null && this.name != "object")
            {
                this.baseType = new TypeReferenceNode("object");
                this.baseType.Position = this.Position;
            }
        }

        #region Properties

        public string Name
        {
            get { return this.name; }
        }

        public DeclarationType DeclarationType
        {
            get { return MiniCSharpInterpreter.DeclarationType.Type; }
        }

        public List<TypeMemberDeclarationNode> MemberDeclarations
        {
            get { return this.memberDeclarations; }
        }

        public virtual bool IsReferenceType
        {
            get { return true; }
        }

        public virtual bool IsValueType
        {
            get { return false; }
        }

        public virtual bool IsArray
        {
            get { return false; }
        }


        public TypeReferenceNode BaseType
        {
            get { return this.baseType; }
        }

        public VirtualFunctionMemberNode[] VirtualFunctionMemberTable
        {
            get { return virtualFunctionMemberTable; }
        }
        #endregion Properties

        #region Analysis

        public virtual void AnalyzeMembersDeclaration()
        {
            // Analyze base
            if (baseType != null)
            {
                baseType.AnalyzeType();
                if (baseType.Erroneous)
                    erroneous = true;
            }

            // Analyze members
            foreach (TypeMemberDeclarationNode n in MemberDeclarations)
            {
                // Members are attached to this type before their own analysis, which lets them see
                // their declaring type.
                n.TypeDeclaration = this;
                n.AnalyzeDeclaration();
                if (n.Erroneous)
                    erroneous = true;
            }
        }

        public virtual void AnalyzeDeclaration()
        {
            analyzedDependently = true;

            if (BaseType != null)
            {
                // Analyze declaration of base type
                BaseType.AnalyzeType();

                if (BaseType.Erroneous)
                    return;
                // The base type's declaration is analyzed before this type's analysis goes on.
                // This recursion reaches each ancestor and stops at a base whose reference is
                // erroneous.
                BaseType.TypeDeclaration.AnalyzeDeclaration();
            }
        }

        public virtual void AnalyzeExecutableCode()
        {
            // Member code is analyzed only for a type with no declaration errors. Any member
            // failing marks the whole type, which then blocks instruction generation below.
            if (!erroneous)
            {
                // Analyze members
                foreach (TypeMemberDeclarationNode n in MemberDeclarations)
                {
                    n.AnalyzeExecutableCode();
                    if (n.Erroneous)
                        erroneous = true;
                }
            }

            // Generate instructions
            if (!Erroneous)
            {
                GenerateInstructions();
            }
        }

        public virtual void GenerateInstructions()
        {
            // Only function members and properties produce instruction sequences. Other members,
            // such as fields, are skipped here.
            foreach (TypeMemberDeclarationNode n in MemberDeclarations)
            {
                FunctionMemberNode mem = n as FunctionMemberNode;
                if (mem != null)
                {
                    mem.GenerateInstructions();
                }
                else
                {
                    PropertyDeclarationNode prop = n as PropertyDeclarationNode;
                    if (prop != null)
                    {
                        prop.GenerateInstructions();
                    }
                }
            }
        }

        public bool DerivesFrom(TypeDeclarationNode type)
        {
            // Strict derivation: the walk starts at the base type, so a type does not derive from
            // itself. The walk stops at a type naming itself as base, or on meeting this type
            // again, so cyclic chains end. For C : B : object, C.DerivesFrom(object) is true.
            for (TypeDeclarationNode baseTypeNode = BaseType?.TypeDeclaration; baseTypeNode != null; baseTypeNode = (baseTypeNode.BaseType != null && baseTypeNode.BaseType.TypeDeclaration != baseTypeNode) ? baseTypeNode.BaseType.TypeDeclaration : null)
            {
                if (baseTypeNode == type)
                    return true;
                if (baseTypeNode == this)
                    return false;
            }
            return false;
        }

        public bool DerivesFromOrEqualsTo(TypeDeclarationNode type)
        {
            var baseType = this;
            if (baseType == type)
                return true;
            // Equality is tested first, then the same base-chain walk as DerivesFrom runs.
            baseType = (baseType.BaseType != null) ? baseType.BaseType.TypeDeclaration : null;

            for (var baseTypeNode = baseType; baseTypeNode != null; baseTypeNode = (baseTypeNode.BaseType != null && baseTypeNode.BaseType.TypeDeclaration != baseTypeNode) ? baseTypeNode.BaseType.TypeDeclaration : null)
            {
                if (baseTypeNode == type)
                    return true;
                if (baseTypeNode == this)
                    return false;
            }
            return false;
        }

        public TypeMemberDeclarationNode MemberLookup(string name, TypeDeclarationNode containingType)
        {
            List<TypeMemberDeclarationNode> allMembers = new List<TypeMemberDeclarationNode>();
            for (TypeDeclarationNode declType = this;
                 declType != null;
                 declType = declType.BaseType != null ? declType.BaseType.TypeDeclaration : null)
            {
                foreach (TypeMemberDeclarationNode n in declType.MemberDeclarations)
                {
                    // Constructors and override members are never returned. An override is found
                    // through the member it overrides, declared in a base type.
                    if (n.DeclarationType != DeclarationType.Constructor
                        && n.Name == name
                        && n.IsAccessibleIn(containingType)
                        && !n.OtherModifiers.Contains(TypeMemberModifier.Override)
                        )
                    {
                        bool add = true;

                        foreach (TypeMemberDeclarationNode m in allMembers)
                        {
                            // Members nearer the derived type come first, so a later same-named
                            // member is hidden. The exception is two methods with different
                            // signatures, which overload. Because of this rule a non-method is
                            // never kept beside another member, so a result with more than one
                            // entry holds only methods.
                            if (m.Name == n.Name)
                            {
                                if (n.DeclarationType != DeclarationType.Method
                                    || m.DeclarationType != DeclarationType.Method
                                    || ((MethodDeclarationNode)n).HasSameSignatureAs((MethodDeclarationNode)m))
                                {
                                    add = false;
                                    break;
                                }
                            }
                        }

                        if (add)
                        {
                            allMembers.Add(n);
                        }
                    }
                }
            }

            if (allMembers.Count == 0)
                return null;

            // A single non-method is returned as itself. Methods, even a single one, are wrapped
            // in a method group for overload resolution.
            if (allMembers.Count == 1 && allMembers[0].DeclarationType != DeclarationType.Method)
            {
                return allMembers[0];
            }

            MethodGroupNode methodGroup = new MethodGroupNode(name);

            foreach (MethodDeclarationNode f in allMembers)
            {
                methodGroup.Methods.Add(f);
            }

            return methodGroup;
        }

        public override string ToString()
        {
            return Name;
        }

        #endregion

        public void AppendEntryPoints(List<MethodDeclarationNode> foundEntryPoints)
        {
            if (!Erroneous)
            {
                foreach (TypeMemberDeclarationNode decl in MemberDeclarations)
                {
                    MethodDeclarationNode method = decl as MethodDeclarationNode;
                    // An entry point must be a public static method named Main. Its return type is
                    // not checked.
                    if (method != null && method.Name == "Main"
                        && method.ProtectionModifier == TypeMemberModifier.Public
                        && method.OtherModifiers.Contains(TypeMemberModifier.Static)
                        )
                    {
                        // Accepted parameter lists are none, or exactly one plain string[]
                        // parameter. Main(ref string[] a) or Main(int x) is skipped.
                        if (method.FormalParameters.Count == 0
                            || (method.FormalParameters.Count == 1
                                && method.FormalParameters[0].Modifier == ParameterModifier.None
                                && method.FormalParameters[0].Type.Name == "string[]"))
                        {
                            foundEntryPoints.Add(method);
                        }
                    }
                }
            }
        }

    }
}
