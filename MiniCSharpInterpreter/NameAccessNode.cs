/*
 * Resolves and compiles a member access of the form a.b. Analysis first analyzes the left
 * expression. It then looks the name up in either the type that expression names or the
 * expression's static type, and classifies the result as a method group, property access, variable
 * or value. Along the way it records the result type and any constant value, and reports
 * static/instance misuse. Two flags, set by the parent through SetMustBeFinal and
 * SetObtainingValue before analysis, then check whether the result fits where it is used.
 * GenerateInstructions uses the resolved declaration and classification and emits loads, address
 * loads, stores or accessor calls, selected by the bits of the requested instruction type.
 */
using MiniCSharpInterpreter;


namespace MiniCSharpInterpreter
{
    using System;
    using System.Linq;


    internal class NameAccessNode : ExpressionNode
    {
        /// <summary>
        /// The left side of the access. When it is null, the lookup below is skipped and only the
        /// context checks run, on whatever declaration and classification the node already holds.
        /// </summary>
        protected ExpressionNode instanceOrType;
        protected string name;
        /// <summary>
        /// Set by analysis to the member that the name resolves to. A method name resolves to a
        /// method group rather than to one method.
        /// </summary>
        protected INamedDeclaration declaration;
        /// <summary>
        /// True when the expression is read for its value. In that case a property needs a getter
        /// and a local must be definitely assigned.
        /// </summary>
        protected bool obtainingValue;
        /// <summary>
        /// True when this expression is a complete result rather than the left part of a longer
        /// access. A type or method group left as a final result is then reported.
        /// </summary>
        protected bool mustbeFinal;

        public NameAccessNode(ExpressionNode expression, string ident)
        {
            // a.b
            this.instanceOrType = expression;
            this.name = ident;
            this.obtainingValue = true;
            // Both flags default to true, so a plain a.b is treated as a read of a finished value
            // until the parent says otherwise.
            this.mustbeFinal = true;
        }

        #region Properties

        public ExpressionNode InstanceOrType
        {
            get { return instanceOrType; }
        }

        public string Name
        {
            get { return name; }
        }

        public INamedDeclaration Declaration
        {
            get { return declaration; }
        }

        #endregion

        /// <summary>
        /// base.P calls the base type's implementation of the accessor, as base.M() does.
        /// </summary>
        private FunctionMemberNode BaseAccessor(PropertyAccessorDeclarationNode accessor)
        {
            // For base.P, instanceOrType's type is the base type. Taking that type's table entry
            // at the accessor's slot binds the call to the base implementation instead of an
            // override. A negative index means the accessor has no slot, and the accessor itself
            // is called.
            if (instanceOrType is BaseAccessExpressionNode && accessor.VirtualMemberTableIndex >= 0)
                return instanceOrType.Type.TypeDeclaration.VirtualFunctionMemberTable[accessor.VirtualMemberTableIndex];
            return accessor;
        }

        public override void SetObtainingValue(bool val)
        {
            this.obtainingValue = val;
        }

        public override void SetMustBeFinal(bool val)
        {
            this.mustbeFinal = val;
        }

        /// <summary>
        /// Lets derived nodes run only the ExpressionNode analysis, without the member lookup done
        /// by the override below.
        /// </summary>
        protected void AnalyzeExpressionsExecutableCode(TypeMemberDeclarationNode containingMember, SymbolTable containingDeclarationSpace)
        {
            base.AnalyzeExecutableCode(containingMember, containingDeclarationSpace);
        }

        public override void AnalyzeExecutableCode(TypeMemberDeclarationNode containingMember,
            SymbolTable containingDeclarationSpace)
        {
            if (this.instanceOrType != null)
            {
                // The left side is not a final result, so a type name such as Math in Math.PI is
                // not reported as a misplaced type.
                this.instanceOrType.SetMustBeFinal(false);
                this.instanceOrType.AnalyzeExecutableCode(containingMember, containingDeclarationSpace);

                // An error in the left side marks this access erroneous and stops analysis, so no
                // further errors are cascaded from it.
                if (this.instanceOrType.Erroneous)
                {
                    this.erroneous = true;
                    return;
                }

                TypeDeclarationNode instance = null;

                switch (this.instanceOrType.Classification)
                {
                    case ExpressionClassification.MethodGroup:
                        AddError(CompilerErrorCode.NameIsSomethingWhichIsNotValidInCurrentContext, this.declaration, "method");
                        return;

                    case ExpressionClassification.Type:
                        // A left side classified as a type is read as the NameAccessNode that
                        // named it, and that node's Declaration is the type's declaration.
                        NameAccessNode instanceNA = (NameAccessNode)this.instanceOrType;
                        TypeDeclarationNode instanceTypeDecl = (TypeDeclarationNode)instanceNA.Declaration;
                        instance = instanceTypeDecl;

                        // The current type is passed so that MemberLookup keeps only members
                        // accessible from the code being analyzed.
                        this.declaration = instanceTypeDecl.MemberLookup(this.name, containingMember.TypeDeclaration);

                        if (this.declaration != null)
                        {
                            TypeMemberDeclarationNode mdecl = this.declaration as TypeMemberDeclarationNode;

                            // An erroneous member still gets classified, so the access keeps a
                            // type, but the access itself is marked erroneous.
                            if (((ProgramNode)this.declaration).Erroneous)
                            {
                                this.erroneous = true;
                            }

                            switch (this.declaration.DeclarationType)
                            {
                                case DeclarationType.MethodGroup:
                                    this.Classification = ExpressionClassification.MethodGroup;
                                    // A method group has no single type, so object is used as a
                                    // placeholder type until a call resolves an overload.
                                    this.type = new TypeReferenceNode("object");
                                    base.AnalyzeExecutableCode(containingMember, containingDeclarationSpace);
                                    break;

                                case DeclarationType.Property:
                                    this.Classification = ExpressionClassification.PropertyAccess;
                                    this.type = mdecl.Type;
                                    base.AnalyzeExecutableCode(containingMember, containingDeclarationSpace);
                                    // Reaching a property through a type name needs a static
                                    // property. An instance property here gets the
                                    // object-reference-required error.
                                    if (!mdecl.OtherModifiers.Contains(TypeMemberModifier.Static))
                                    {
                                        AddError(CompilerErrorCode.AnObjectReferenceIsRequiredForNonstaticMember, this.declaration);
                                    }
                                    break;

                                case DeclarationType.Field:
                                    this.Classification = ExpressionClassification.Variable;
                                    this.type = mdecl.Type;
                                    base.AnalyzeExecutableCode(containingMember, containingDeclarationSpace);
                                    if (!mdecl.OtherModifiers.Contains(TypeMemberModifier.Static))
                                    {
                                        AddError(CompilerErrorCode.AnObjectReferenceIsRequiredForNonstaticMember, this.declaration);
                                    }
                                    break;

                                case DeclarationType.Constant:
                                    this.Classification = ExpressionClassification.Value;
                                    this.type = mdecl.Type;
                                    base.AnalyzeExecutableCode(containingMember, containingDeclarationSpace);
                                    // Constants carry their value, so GenerateInstructions emits
                                    // that value directly instead of loading the member.
                                    this.constantValue = ((ConstantDeclarationNode)mdecl).GetConstantValue();
                                    erroneous |= mdecl.Erroneous;
                                    break;

                                case DeclarationType.EnumMember:
                                    this.Classification = ExpressionClassification.Value;
                                    // Inside an enum's own declaration, a reference to another
                                    // member is typed as int. Everywhere else the member keeps its
                                    // enum type, so for an enum E, E.A reads as E outside E and as
                                    // int inside it.
                                    if (containingMember.TypeDeclaration is EnumDeclarationNode)
                                        type = new TypeReferenceNode("int");
                                    else
                                        this.type = mdecl.Type;
                                    base.AnalyzeExecutableCode(containingMember, containingDeclarationSpace);
                                    this.constantValue = ((EnumMemberNode)mdecl).GetConstantValue();
                                    erroneous |= mdecl.Erroneous;
                                    break;

                                default:
                                    break;
                            }

                            // A found member leaves the outer switch and goes on to the context
                            // checks below. An unknown name reports an error and returns at the
                            // following return, skipping those checks.
                            break;
                        }
                        else
                        {
                            AddError(CompilerErrorCode.TypeDoesNotContainADefitionForName, instance.Name, this.name);
                        }

                        return;

                    case ExpressionClassification.Value:
                    case ExpressionClassification.Variable:
                    case ExpressionClassification.PropertyAccess:
                    case ExpressionClassification.ElementAccess:

                        // For an instance expression, the lookup runs on the declaration of the
                        // expression's static type. For p.X with p of type Point, the lookup looks
                        // for X in Point and its bases.
                        instance = this.instanceOrType.Type.TypeDeclaration;
                        this.declaration = instance.MemberLookup(this.name, containingMember.TypeDeclaration);

                        if (this.declaration != null)
                        {
                            if (((ProgramNode)this.declaration).Erroneous)
                            {
                                this.erroneous = true;
                            }

                            TypeMemberDeclarationNode mdecl = this.declaration as TypeMemberDeclarationNode;

                            switch (this.declaration.DeclarationType)
                            {
                                case DeclarationType.MethodGroup:
                                    this.Classification = ExpressionClassification.MethodGroup;
                                    this.type = new TypeReferenceNode("object");
                                    base.AnalyzeExecutableCode(containingMember, containingDeclarationSpace);
                                    break;

                                case DeclarationType.Property:
                                    this.Classification = ExpressionClassification.PropertyAccess;
                                    this.type = mdecl.Type;
                                    base.AnalyzeExecutableCode(containingMember, containingDeclarationSpace);
                                    if (mdecl.OtherModifiers.Contains(TypeMemberModifier.Static))
                                    {
                                        // A static member is accepted through a simple name
                                        // spelled the same as its own type, as with a field named
                                        // Point of type Point. That name is then analyzed again
                                        // with no containing member or scope. Any other instance
                                        // expression gets the static-through-instance error.
                                        SimpleNameExpressionNode snen = this.instanceOrType as SimpleNameExpressionNode;
                                        if (snen != null && snen.Name == instance.Name)
                                        {
                                            snen.AnalyzeExecutableCode(null, null);
                                        }
                                        else
                                        {
                                            AddError(CompilerErrorCode.StaticMemberCannotBeAccessedWithInstance, mdecl);
                                        }
                                    }
                                    break;

                                case DeclarationType.Field:
                                    this.Classification = ExpressionClassification.Variable;
                                    this.type = mdecl.Type;
                                    base.AnalyzeExecutableCode(containingMember, containingDeclarationSpace);
                                    if (mdecl.OtherModifiers.Contains(TypeMemberModifier.Static))
                                    {
                                        SimpleNameExpressionNode snen = this.instanceOrType as SimpleNameExpressionNode;
                                        if (snen != null && snen.Name == instance.Name)
                                        {
                                            snen.AnalyzeExecutableCode(null, null);
                                        }
                                        else
                                        {
                                            AddError(CompilerErrorCode.StaticMemberCannotBeAccessedWithInstance, mdecl);
                                        }
                                    }
                                    break;

                                default:
                                    break;
                            }

                            break;
                        }
                        else
                        {
                            AddError(CompilerErrorCode.TypeDoesNotContainADefitionForName,
                                instance.Name, this.name);
                        }

                        return;

                    default:
                        break;
                }
            }
            
            // Acces to implicit member over this
            if (!(containingMember is FunctionMemberNode))
            {
                // Outside a function member, such as in a field initializer, naming a non-static
                // member of the same type is an error, because no instance is available there.
                TypeMemberDeclarationNode mdecl = this.declaration as TypeMemberDeclarationNode;
                if (mdecl != null && mdecl.TypeDeclaration == containingMember.TypeDeclaration && !mdecl.OtherModifiers.Contains(TypeMemberModifier.Static))
                    AddError(CompilerErrorCode.AFieldInitializerCannotReferenceInstanceMember, this.declaration);
            }

            // Only the final part of an access is checked here. Inner parts were told by their
            // parent, as at the SetMustBeFinal(false) call earlier, not to report these cases.
            if (this.mustbeFinal)
            {
                switch (this.Classification)
                {
                    case ExpressionClassification.MethodGroup:
                        AddError(CompilerErrorCode.MethodReferencedWithoutParentheses, this.Name);
                        break;

                    case ExpressionClassification.Type:
                        AddError(CompilerErrorCode.NameDenotesSomethingWhereSomethingElseWasExpected, this.Name, "class", "variable");
                        break;

                    default:
                        break;
                }
            }

            if (this.obtainingValue)
            {
                switch (this.Classification)
                {
                    case ExpressionClassification.Type:
                    case ExpressionClassification.MethodGroup:
                    case ExpressionClassification.Value:
                    case ExpressionClassification.ElementAccess:
                        break;

                    case ExpressionClassification.PropertyAccess:
                        // Reading a property needs a get accessor. For a write-only property, x =
                        // o.P is reported here.
                        PropertyDeclarationNode prop = (PropertyDeclarationNode)this.declaration;
                        if (prop.GetAccessor != null)
                            break;
                        else
                        {
                            AddError(CompilerErrorCode.PropertyLacksGetAccessor, prop);
                        }
                        break;

                    case ExpressionClassification.Variable:
                        // Only locals and parameters implement ILocalDeclaration. Fields are never
                        // checked for definite assignment.
                        ILocalDeclaration localdecl = this.declaration as ILocalDeclaration;
                        if (localdecl != null && localdecl.DefiniteAssignmentState != DefiniteAssignmentState.Assigned)
                        {
                            // The erroneous flag is saved and restored around the report, so
                            // reading an unassigned local leaves the node's erroneous state as it
                            // was.
                            bool erroneous = this.erroneous;

                            AddError(CompilerErrorCode.UseOfUnassignedLocalVariable, this);

                            this.erroneous = erroneous;
                        }
                        break;

                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// The type argument is a bit set. Basic pushes the instance, and LoadValue, LoadAddress
        /// and StoreValue then act on it in that order. For an instance field o.f with
        /// Basic|LoadValue, o is loaded first, then LoadField with f's index.
        /// </summary>
        public override void GenerateInstructions(InstructionSequence instructions, ExpressionInstructionsType type)
        {
            if ((type & ExpressionInstructionsType.Basic) != 0)
            {
                if (this.instanceOrType != null)
                {
                    switch (this.instanceOrType.Classification)
                    {
                        // A type on the left means static access, so no instance is pushed.
                        case ExpressionClassification.Type: break;
                        default: instanceOrType.GenerateInstructions(instructions, ExpressionInstructionsType.Basic | ExpressionInstructionsType.LoadValue); break;
                    }
                }
            }

            if ((type & ExpressionInstructionsType.LoadValue) != 0)
            {
                // A non-null constant value, from a constant or enum member, is emitted as that
                // value and bypasses every declaration-based load.
                if (this.constantValue != null)
                {
                    this.constantValue.GenerateInstructions(instructions, type);
                }
                else
                {
                    switch (Classification)
                    {
                        case ExpressionClassification.Type:
                        case ExpressionClassification.MethodGroup:
                            {
                                throw new BadlyAnalyzedException("cannot load value for method group or type");
                            }

                        default:
                            {
                                switch (Declaration.DeclarationType)
                                {
                                    case DeclarationType.LocalConstant:
                                        break;

                                    case DeclarationType.Field:
                                        FieldDeclarationNode field = (FieldDeclarationNode)this.Declaration;
                                        if (field.OtherModifiers.Contains(TypeMemberModifier.Static))
                                        {
                                            instructions.Add(InstructionCode.LoadStaticField, field);
                                        }
                                        else
                                        {
                                            // An instance field is addressed by its index within
                                            // the object, which the earlier instance push
                                            // supplies.
                                            instructions.Add(InstructionCode.LoadField, ((FieldDeclarationNode)this.Declaration).Index);
                                        }
                                        break;

                                    case DeclarationType.LocalVariable:
                                        instructions.Add(InstructionCode.LoadLocal, ((LocalVariableDeclarationNode)this.Declaration).Index);
                                        break;

                                    case DeclarationType.FormalParameter:
                                        {
                                            FormalParameterNode formal = (FormalParameterNode)this.Declaration;
                                            switch (formal.Modifier)
                                            {
                                                case ParameterModifier.None:
                                                    instructions.Add(InstructionCode.LoadArgument, formal.Index);
                                                    break;

                                                // A ref or out parameter holds an address. The
                                                // argument is loaded and then dereferenced to get
                                                // the value.
                                                case ParameterModifier.Ref:
                                                case ParameterModifier.Out:
                                                    instructions.Add(InstructionCode.LoadArgument, formal.Index);
                                                    instructions.Add(InstructionCode.LoadFromAddress);
                                                    break;
                                            }
                                        }
                                        break;

                                    case DeclarationType.Property:
                                        {
                                            PropertyDeclarationNode prop = (PropertyDeclarationNode)this.Declaration;
                                            // Virtual and abstract getters are dispatched through
                                            // CallVirtual, and all others (and base.P) use a direct Call.
                                            if ((prop.OtherModifiers.Contains(TypeMemberModifier.Virtual)
                                                || prop.OtherModifiers.Contains(TypeMemberModifier.Abstract)) && !(instanceOrType is BaseAccessExpressionNode))
                                            {
                                                instructions.Add(InstructionCode.CallVirtual,
                                                    prop.GetAccessor);
                                            }
                                            else
                                            {
                                                // base.P and non-virtual getters bind directly.
                                                // BaseAccessor makes base.P call the base type's
                                                // getter even when the property is virtual.
                                                instructions.Add(InstructionCode.Call, BaseAccessor(prop.GetAccessor));
                                            }
                                        }
                                        break;
                                }
                            }
                            break;
                    }
                }
            }

            if ((type & ExpressionInstructionsType.LoadAddress) != 0)
            {
                switch (Classification)
                {
                    case ExpressionClassification.Type:
                    case ExpressionClassification.MethodGroup:
                        {
                            throw new BadlyAnalyzedException("cannot load address for method group or type");
                        }

                    // Constants, values and properties have no storage location, so an address
                    // request for them means analysis let through an invalid use.
                    case ExpressionClassification.Value:
                        {
                            throw new BadlyAnalyzedException("cannot load address of constant");
                        }

                    case ExpressionClassification.PropertyAccess:
                        {
                            throw new BadlyAnalyzedException("cannot load address of property");
                        }

                    default:
                        {
                            switch (Declaration.DeclarationType)
                            {
                                case DeclarationType.LocalConstant:
                                    break;

                                case DeclarationType.Field:
                                    FieldDeclarationNode field = (FieldDeclarationNode)this.Declaration;
                                    if (field.OtherModifiers.Contains(TypeMemberModifier.Static))
                                    {
                                        instructions.Add(InstructionCode.LoadStaticFieldAddress, field);
                                    }
                                    else
                                    {
                                        instructions.Add(InstructionCode.LoadFieldAddress, ((FieldDeclarationNode)this.Declaration).Index);
                                    }
                                    break;

                                case DeclarationType.LocalVariable:
                                    instructions.Add(InstructionCode.LoadLocalAddress, ((LocalVariableDeclarationNode)this.Declaration).Index);
                                    break;

                                case DeclarationType.FormalParameter:
                                    {
                                        FormalParameterNode formal = (FormalParameterNode)this.Declaration;
                                        switch (formal.Modifier)
                                        {
                                            case ParameterModifier.None:
                                                instructions.Add(InstructionCode.LoadArgumentAddress, formal.Index);
                                                break;

                                            case ParameterModifier.Ref:
                                            case ParameterModifier.Out:
                                                // For ref or out parameters, the argument already is
                                                // the address, so no extra address load is needed.
                                                instructions.Add(InstructionCode.LoadArgument, formal.Index);
                                                break;
                                        }
                                    }
                                    break;

                                default:
                                    break;
                            }
                        }
                        break;
                }
            }

            // PropertyAccess is not rejected here, so an assignment to a property falls through to
            // a call of its set accessor.
            if ((type & ExpressionInstructionsType.StoreValue) != 0)
            {
                switch (Classification)
                {
                    case ExpressionClassification.Type:
                    case ExpressionClassification.MethodGroup:
                        {
                            throw new BadlyAnalyzedException("cannot load address for method group or type");
                        }

                    case ExpressionClassification.Value:
                        {
                            throw new BadlyAnalyzedException("cannot load address of constant");
                        }

                    default:
                        break;
                }

                switch (Declaration.DeclarationType)
                {
                    case DeclarationType.LocalConstant:
                        break;

                    case DeclarationType.Field:
                        FieldDeclarationNode field = (FieldDeclarationNode)this.Declaration;
                        if (field.OtherModifiers.Contains(TypeMemberModifier.Static))
                        {
                            instructions.Add(InstructionCode.StoreStaticField, field);
                        }
                        else
                        {
                            instructions.Add(InstructionCode.StoreField, ((FieldDeclarationNode)this.Declaration).Index);
                        }
                        break;

                    case DeclarationType.LocalVariable:
                        instructions.Add(InstructionCode.StoreLocal, ((LocalVariableDeclarationNode)this.Declaration).Index);
                        break;

                    case DeclarationType.FormalParameter:
                        {
                            FormalParameterNode formal = (FormalParameterNode)this.Declaration;
                            switch (formal.Modifier)
                            {
                                case ParameterModifier.None:
                                    instructions.Add(InstructionCode.StoreArgument,
                                        ((FormalParameterNode)this.declaration).Index);
                                    break;

                                // The address held by a ref or out parameter is loaded, and
                                // StoreToAddress writes through it, which updates the caller's
                                // variable.
                                case ParameterModifier.Ref:
                                case ParameterModifier.Out:
                                    instructions.Add(InstructionCode.LoadArgument,
                                        ((FormalParameterNode)this.declaration).Index);
                                    instructions.Add(InstructionCode.StoreToAddress);
                                    break;
                                default:
                                    break;
                            }
                        }
                        break;

                    case DeclarationType.Property:
                        {
                            PropertyDeclarationNode prop = (PropertyDeclarationNode)this.Declaration;
                            // Virtual and abstract setters are dispatched through CallVirtual,
                            // and all others (and base.P) use a direct Call.
                            if ((prop.OtherModifiers.Contains(TypeMemberModifier.Virtual)
                                || prop.OtherModifiers.Contains(TypeMemberModifier.Abstract)) && !(instanceOrType is BaseAccessExpressionNode))
                            {
                                instructions.Add(InstructionCode.CallVirtual,
                                    prop.SetAccessor);
                            }
                            else
                            {
                                // As with the getter, base.P and non-virtual setters call
                                // directly, with BaseAccessor choosing the base type's setter for
                                // base.P.
                                instructions.Add(InstructionCode.Call, BaseAccessor(prop.SetAccessor));
                            }
                        }
                        break;
                }
            }
        }
    }
}
