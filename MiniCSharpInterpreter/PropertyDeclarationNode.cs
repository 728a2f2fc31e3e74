/*
 * Models a class property that has an optional get accessor and an optional set accessor, each
 * linked back to the property when it is constructed. Declaration analysis runs the base checks
 * and registers the name with the containing class. It then defaults the protection to private,
 * checks the modifier combinations, and finally analyses each accessor that exists, folding
 * accessor errors into the property's own erroneous flag. Executable-code analysis and instruction
 * generation hand off to whichever accessors exist, get before set.
 */
using System;

namespace MiniCSharpInterpreter
{
    [Serializable]
    internal class PropertyDeclarationNode : ClassMemberDeclarationNode
    {
        /// <summary>
        /// Null when no get accessor was declared (and likewise setAccessor for set). Every method
        /// below checks for null before calling into an accessor.
        /// </summary>
        private PropertyAccessorDeclarationNode getAccessor;
        private PropertyAccessorDeclarationNode setAccessor;

        #region Constructor

        /// <summary>
        /// Either accessor may be null here. A property with neither accessor is not rejected by
        /// the constructor; AnalyzeDeclaration reports it later.
        /// </summary>
        public PropertyDeclarationNode(TypeReferenceNode type, string name,
            PropertyAccessorDeclarationNode getAccessor,
            PropertyAccessorDeclarationNode setAccessor)
        : base(name, type, DeclarationType.Property)
        {
            // Each accessor is linked back to this property before any analysis runs.
            this.getAccessor = getAccessor;
            if (this.getAccessor != null)
            {
                getAccessor.SetProperty(this);
            }
            this.setAccessor = setAccessor;
            if (this.setAccessor != null)
            {
                setAccessor.SetProperty(this);
            }
        }
        #endregion

        public PropertyAccessorDeclarationNode GetAccessor
        {
            get { return getAccessor; }
        }

        public PropertyAccessorDeclarationNode SetAccessor
        {
            get { return setAccessor; }
        }

        #region Semantic Analysis

        public override void AnalyzeDeclaration()
        {
            base.AnalyzeDeclaration();
            // If the base analysis marked the node erroneous, name registration, all modifier
            // checks and accessor analysis are skipped.
            if (Erroneous) return;

            // The property's name joins the class's member names, and no modifier means private,
            // as for fields and methods.
            if (!((ClassDeclarationNode)TypeDeclaration).CheckClassMemberName(this))
            {
                // When the class rejects the name, the property is marked erroneous and no
                // modifier or accessor checks follow.
                erroneous = true;
                return;
            }
            // The default is applied before the private check below. So a property with no
            // protection modifier but marked virtual is reported as a private virtual member.
            if (protectionModifier == TypeMemberModifier.None)
                protectionModifier = TypeMemberModifier.Private;

            // A property must declare at least one of get and set.
            if (getAccessor == null && setAccessor == null)
            {
                AddError(CompilerErrorCode.PropertyMustHaveAtLeastOneAccessor, this);
            }

            // readonly is rejected on properties.
            if (OtherModifiers.Contains(TypeMemberModifier.ReadOnly))
            {
                // The modifier's enum name is lower-cased for the message, so ReadOnly appears as
                // "readonly".
                AddError(CompilerErrorCode.SpecifiedModifierIsNotValidForThisItem,
                    TypeMemberModifier.ReadOnly.ToString().ToLower());
            }

            if (ProtectionModifier == TypeMemberModifier.Private)
            {
                if (OtherModifiers.Contains(TypeMemberModifier.Abstract) ||
                OtherModifiers.Contains(TypeMemberModifier.Virtual) ||
                OtherModifiers.Contains(TypeMemberModifier.Override))
                {
                    AddError(CompilerErrorCode.VirtualOrAbstractMemberCannotBePrivate, this);
                }
            }

            // Static properties cannot be abstract, virtual or override. Non-static ones cannot
            // combine virtual with override, or abstract with virtual.
            if (OtherModifiers.Contains(TypeMemberModifier.Static))
            {
                if (OtherModifiers.Contains(TypeMemberModifier.Abstract) ||
                OtherModifiers.Contains(TypeMemberModifier.Virtual) ||
                OtherModifiers.Contains(TypeMemberModifier.Override))
                {
                    AddError(CompilerErrorCode.AStaticMemberCannotBeMarkedAsOverrideVirtualOrAbstract, this);
                }
            }
            else
            {
                // Only reached for non-static properties. Static ones report every abstract,
                // virtual or override through the single error above.
                if (OtherModifiers.Contains(TypeMemberModifier.Virtual) &&
                OtherModifiers.Contains(TypeMemberModifier.Override))
                {
                    AddError(CompilerErrorCode.AMemberMarkedAsOverrideCannotBeMarkedAsVirtual, this);
                }

                if (OtherModifiers.Contains(TypeMemberModifier.Abstract) &&
                OtherModifiers.Contains(TypeMemberModifier.Virtual))
                {
                    AddError(CompilerErrorCode.TheAbstractMemberCannotBeMarkedVirtual, this);
                }
            }

            // Accessors are analysed only when the property's own modifiers passed. An accessor
            // error marks the whole property erroneous.
            if (Erroneous) return;
            // The set accessor is still analysed when the get accessor turns out erroneous, so
            // both accessors get checked in one pass.
            if (GetAccessor != null)
            {
                GetAccessor.AnalyzeDeclaration();
                if (GetAccessor.Erroneous)
                {
                    erroneous = true;
                }
            }

            if (SetAccessor != null)
            {
                SetAccessor.AnalyzeDeclaration();
                if (SetAccessor.Erroneous)
                {
                    erroneous = true;
                }
            }
        }

        /// <summary>
        /// Unlike AnalyzeDeclaration, this analyses the accessors even when the property is already
        /// erroneous.
        /// </summary>
        public override void AnalyzeExecutableCode()
        {
            base.AnalyzeExecutableCode();

            // The same order applies as in declaration analysis: get first, then set. An error in
            // one accessor does not stop analysis of the other.
            if (GetAccessor != null)
            {
                GetAccessor.AnalyzeExecutableCode();
                if (GetAccessor.Erroneous)
                {
                    erroneous = true;
                }
            }

            if (SetAccessor != null)
            {
                SetAccessor.AnalyzeExecutableCode();
                if (SetAccessor.Erroneous)
                {
                    erroneous = true;
                }
            }
        }

        #endregion

        #region Code Generation

        /// <summary>
        /// Erroneous is not checked here. Whatever accessors exist get their instructions emitted,
        /// get before set.
        /// </summary>
        public void GenerateInstructions()
        {
            if (getAccessor != null)
            {
                getAccessor.GenerateInstructions();
            }
            if (setAccessor != null)
            {
                setAccessor.GenerateInstructions();
            }
        }

        #endregion
    }
}
