/*
 * Models a class declaration in the syntax tree and runs its declaration-level semantic checks.
 * The constructor sorts member nodes into per-kind lists and links each one back to the class.
 * CheckClassMemberName is then called per member to catch duplicate names and signatures through
 * the memberNames table. AnalyzeDeclaration validates the base class, assigns field slot indexes,
 * builds the virtual function table from the base's table, adds default constructors and reports
 * unimplemented or hidden inherited members. Field indexes and the table both extend the base
 * class's results, so a base class must be analyzed before the classes derived from it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace MiniCSharpInterpreter
{
	[Serializable]
	internal class ClassDeclarationNode : TypeDeclarationNode
	{
		private ClassModifier modifier;
		private List<ConstantDeclarationNode> constants;
		private List<FieldDeclarationNode> fields;
		private List<MethodDeclarationNode> methods;
		private List<PropertyDeclarationNode> properties;
		private List<ConstructorDeclarationNode> constructors;

		/// <summary>
		/// Maps a name to the member that holds it, or to a MethodGroupNode when methods share the
		/// name. Being non-serialized, it is left null in a deserialized node, so
		/// CheckClassMemberName needs a node built by the constructor.
		/// </summary>
		[NonSerialized]
		private Hashtable memberNames;


		/// <summary>
		/// Both counts stay -1 until AnalyzeDeclaration gets past its base-class checks. The
		/// instance count includes fields inherited from base classes; the static count covers only
		/// this class's own fields.
		/// </summary>
		private int instanceFieldCount = -1;
		private int staticFieldCount = -1;


		public ClassDeclarationNode(ClassModifier modifier, string name, ProgramNode baseType, ProgramNode memberDeclarations)
			: base(name, DeclarationType.Type, (TypeReferenceNode)baseType)
		{
			this.modifier          = modifier;
			constants              = new List<ConstantDeclarationNode>();
			fields                 = new List<FieldDeclarationNode>();
			methods                = new List<MethodDeclarationNode>();
			properties             = new List<PropertyDeclarationNode>();
			constructors           = new List<ConstructorDeclarationNode>();

			memberNames            = new Hashtable();
			// A null member list leaves every list empty.
			if (memberDeclarations != null)
			{
				// Each child must be a ClassMemberDeclarationNode inside a ListNode, or the casts
				// throw. A member whose kind matches no case below still gets the back link and
				// joins MemberDeclarations, which keeps source order across all kinds.
				foreach (ClassMemberDeclarationNode child in (ListNode)memberDeclarations)
				{
					switch (child.DeclarationType)
					{
						case DeclarationType.Constant:
							constants.Add((ConstantDeclarationNode)child);
							break;
						case DeclarationType.Field:
							fields.Add((FieldDeclarationNode)child);
							break;
						case DeclarationType.Method:
							methods.Add((MethodDeclarationNode)child);
							break;
						case DeclarationType.Property:
							properties.Add((PropertyDeclarationNode)child);
							break;
						case DeclarationType.Constructor:
							constructors.Add((ConstructorDeclarationNode)child);
							break;
					}
					child.TypeDeclaration = this;
					MemberDeclarations.Add(child);
				}
			}
		}


		/// <summary>
		/// Reports an error and returns false when the member clashes with one already registered.
		/// Constants, fields and properties need a name that no other member uses. Methods may
		/// share a name only with other methods, which are gathered in one MethodGroupNode, and
		/// they must differ in signature. For example, a field x followed by a method x fails. A
		/// method x followed by a field x also fails, because the group is a non-null entry.
		/// </summary>
		public bool CheckClassMemberName(ClassMemberDeclarationNode member)
		{
			switch (member.DeclarationType)
			{
				case DeclarationType.Constant:
				case DeclarationType.Field:
				case DeclarationType.Property:
					if (memberNames[member.Name] != null)
					{
						AddError(member.Position, CompilerErrorCode.TheTypeAlreadyContainsSameDefinition, this, member.Name);
						return false;
					}

					memberNames.Add(member.Name, member);
					break;
				case DeclarationType.Constructor:
					ConstructorDeclarationNode constructor = (ConstructorDeclarationNode)member;
					// Only constructors earlier in the list are compared, since the loop stops at
					// this one. Of two matching constructors, only the later one is reported.
					// Constructors are never entered into memberNames.
					foreach (ConstructorDeclarationNode methodBase in constructors)
					{
						if (constructor == methodBase)
							break;
						if (constructor.HasSameSignatureAs(methodBase))
						{
							AddError(constructor.Position, CompilerErrorCode.TypeAlreadyConstainsAMemberWithSameSignature, this, member.Name);
							return false;
						}
					}
					break;
				case DeclarationType.Method:
					// The as-cast yields null both for a new name and for a name taken by a
					// non-method member; the inner check tells these two cases apart.
					MethodGroupNode methodGroup = memberNames[member.Name] as MethodGroupNode;
					MethodDeclarationNode method = (MethodDeclarationNode)member;
					if (methodGroup == null)
					{
						if (memberNames[member.Name] != null)
						{
							AddError(member.Position, CompilerErrorCode.TheTypeAlreadyContainsSameDefinition, this, member.Name);
							return false;

						}

						methodGroup = new MethodGroupNode(member.Name);
						memberNames.Add(member.Name, methodGroup);
						methodGroup.Methods.Add(method);
					}
					else
					{
						// Compares against every method already in the group except this same
						// node.
						foreach (MethodDeclarationNode methodBase in methodGroup.Methods)
						{
							if (method != methodBase && method.HasSameSignatureAs(methodBase))
							{
								AddError(method.Position, CompilerErrorCode.TypeAlreadyConstainsAMemberWithSameSignature, this, member.Name);
								return false;
							}
						}
						methodGroup.Methods.Add(method);
					}
					break;
			}
			return true;
		}


		public ClassModifier Modifier
		{
			get { return modifier; }
		}

		public List<ConstantDeclarationNode> Constants
		{
			get { return constants; }
		}

		public List<FieldDeclarationNode> Fields
		{
			get { return fields; }
		}

		public List<MethodDeclarationNode> Methods
		{
			get { return methods; }
		}

		public List<PropertyDeclarationNode> Properties
		{
			get { return properties; }
		}

		public List<ConstructorDeclarationNode> Constructors
		{
			get { return constructors; }
		}

		
		/// <summary>
		/// Every class not named as one of the simple value types counts as a reference type, and
		/// this also decides whether a default instance constructor is added.
		/// </summary>
		public override bool IsReferenceType
		{
			get { return !IsValueType; }
		}

		/// <summary>
		/// Value-ness comes only from the class name. Declarations named like a built-in simple
		/// type, such as int or bool, are value types; string and any user-named class are not.
		/// </summary>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Legacy")]
		public override bool IsValueType
		{
			get
			{
				switch (Name)
				{
					case "byte":
					case "short":
					case "char":
					case "int":
					case "long":
					case "float":
					case "double":
					case "decimal":
					case "bool":
						return true;
				}
				return false;
			}
		}

		public override bool IsArray
		{
			get { return false; }
		}

		/// <summary>
		/// Returns at once when analyzedDependently is already set. Errors in the base-class checks
		/// stop analysis early; later problems are reported and analysis continues.
		/// </summary>
		public override void AnalyzeDeclaration()
		{
			if (analyzedDependently)
				return;

			base.AnalyzeDeclaration();

			if (Erroneous)
				return;

			// Erroneous base type
			if (BaseType != null)
			{
				// DerivesFrom(this) is true when the base chain leads back to this class, e.g. A :
				// B with B : A.
				if (DerivesFrom(this))
				{
					AddError(CompilerErrorCode.CircularBaseClassDefinitionBetweenClasses, this, BaseType.TypeDeclaration);
					return;
				}

				if (BaseType.TypeDeclaration.IsValueType)
				{
					AddError(CompilerErrorCode.CannotInheritFromValueType, this, BaseType.TypeDeclaration);
					return;
				}
				else if (BaseType.TypeDeclaration.IsArray)
				{
					AddError(CompilerErrorCode.CannotInheritFromArray, this, BaseType.TypeDeclaration);
					return;
				}
				else
					switch (BaseType.Name)
					{
						// These cases test the base type's written name, so void and the special
						// classes are caught even though they pass the value-type and array tests.
						case "void":
							AddError(CompilerErrorCode.KeywordVoidCannotBeUsedInThisContext, this, BaseType.TypeDeclaration);
							return;
						case "Array":
						case "string":
						case "Enum":
							AddError(CompilerErrorCode.CannotInheritFromSpecialClass, this, BaseType.TypeDeclaration);
							return;
					}
			}

			if (Erroneous)
				return;

			int staticFieldIndex = 0;
			int instanceFieldIndex = 0;

			// Instance slots continue after the base class's instance fields, which needs the base
			// already analyzed; static slots restart at 0 in every class.
			if (BaseType != null)
				instanceFieldIndex = ((ClassDeclarationNode)BaseType.TypeDeclaration).InstanceFieldsCount;
		
			// Example: the base has 2 instance fields, and this class declares int a; static int
			// s; int b; in that order. Then a gets 2, s gets 0 and b gets 3, giving an instance
			// count of 4 and a static count of 1.
			foreach (FieldDeclarationNode field in Fields)
			{
				if (field.OtherModifiers.Contains(TypeMemberModifier.Static))
					field.Index = staticFieldIndex++;
				else
					field.Index = instanceFieldIndex++;
			}

			instanceFieldCount = instanceFieldIndex;
			staticFieldCount = staticFieldIndex;

			// Starts as a copy of the base table, so inherited virtual members keep their slot
			// numbers. An override replaces the entry at the base member's slot, and a new virtual
			// or abstract member is appended. For example, base [A.M, A.N], with this class
			// overriding N and declaring virtual P, gives [A.M, B.N, B.P], with P at slot 2.
			List<VirtualFunctionMemberNode> vft = new List<VirtualFunctionMemberNode>();
			if (BaseType != null && BaseType.TypeDeclaration.VirtualFunctionMemberTable != null)
				vft.AddRange(BaseType.TypeDeclaration.VirtualFunctionMemberTable);

			foreach (MethodDeclarationNode method in Methods)
			{
				if (method.OtherModifiers.Contains(TypeMemberModifier.Override))
				{
					// The base slot is reused only if every override check passes; a failed
					// override takes no slot.
					MethodDeclarationNode overrideBase = FindAccessibleOverrideBaseTo(method);
					if (CheckOverrideMethod(method, overrideBase))
						vft[method.VirtualMemberTableIndex = overrideBase.VirtualMemberTableIndex] = method;
				}
				// Abstract members of a non-abstract class are reported and get no slot, so they
				// never reach the table.
				if (method.OtherModifiers.Contains(TypeMemberModifier.Abstract) && Modifier != ClassModifier.Abstract)
				{
					AddError(CompilerErrorCode.MemberIsAbstractButItsClassNot, method, this);
				}
				else if (method.OtherModifiers.Contains(TypeMemberModifier.Abstract) || method.OtherModifiers.Contains(TypeMemberModifier.Virtual))
				{
					// A member that also carries override already took the base slot above;
					// appending it would give it a second slot.
					if (!method.OtherModifiers.Contains(TypeMemberModifier.Override))
					{
						method.VirtualMemberTableIndex = vft.Count;
						vft.Add(method);
					}
				}
			}
			foreach (PropertyDeclarationNode property in Properties)
			{
				if (property.OtherModifiers.Contains(TypeMemberModifier.Override))
				{
					PropertyDeclarationNode overrideBase = FindAccessibleOverrideBaseTo(property);

					if (CheckOverrideProperty(property, overrideBase))
					{
						// CheckOverrideProperty has confirmed that the base property has each
						// accessor this one declares, so the base accessor's slot exists. An
						// accessor left out here keeps the base's entry.
						if (property.GetAccessor != null)
							vft[property.GetAccessor.VirtualMemberTableIndex = overrideBase.GetAccessor.VirtualMemberTableIndex] = property.GetAccessor;
						if (property.SetAccessor != null)
							vft[property.SetAccessor.VirtualMemberTableIndex = overrideBase.SetAccessor.VirtualMemberTableIndex] = property.SetAccessor;
					}
				}
				if (property.OtherModifiers.Contains(TypeMemberModifier.Abstract) && Modifier != ClassModifier.Abstract)
				{
					AddError(CompilerErrorCode.MemberIsAbstractButItsClassNot, property, this);
				}
				else if (property.OtherModifiers.Contains(TypeMemberModifier.Abstract) || property.OtherModifiers.Contains(TypeMemberModifier.Virtual))
				{
					if (!property.OtherModifiers.Contains(TypeMemberModifier.Override))
					{
						// Get and set accessors take separate consecutive slots, get first, so a
						// property with both adds two entries.
						if (property.GetAccessor != null)
						{
							property.GetAccessor.VirtualMemberTableIndex = vft.Count;
							vft.Add(property.GetAccessor);
						}
						if (property.SetAccessor != null)
						{
							property.SetAccessor.VirtualMemberTableIndex = vft.Count;
							vft.Add(property.SetAccessor);
						}
					}
				}
			}

			// Classes with no instance constructor get an empty public parameterless one.
			if (GetInstanceConstructorsCount() == 0 && IsReferenceType)
			{
				// The synthesized constructor has an empty parameter list and an empty body. It is
				// added to Constructors and MemberDeclarations and linked to this class like a
				// declared one, so the hiding check below sees it.
				ConstructorDeclaratorNode constructorDeclarator    = new ConstructorDeclaratorNode(Name, new ListNode(), null);
				ConstructorDeclarationNode constructorDeclaration  = new ConstructorDeclarationNode(constructorDeclarator, new BlockStatementNode(new ListNode()));
				constructorDeclaration.SetModifiers(TypeMemberModifier.Public);
				Constructors.Add(constructorDeclaration);
				MemberDeclarations.Add(constructorDeclaration);
				constructorDeclaration.TypeDeclaration = this;
			}

			// staticFieldCount counts only this class's own static fields, so a class whose static
			// fields are all inherited gets no static constructor here.
			if (staticFieldCount > 0 && GetStaticConstructor() == null)
			{
				ConstructorDeclaratorNode constructorDeclarator    = new ConstructorDeclaratorNode(Name, new ListNode(), null);
				ConstructorDeclarationNode constructorDeclaration  = new ConstructorDeclarationNode(constructorDeclarator, new BlockStatementNode(new ListNode()));
				constructorDeclaration.SetModifiers(TypeMemberModifier.Static);
				Constructors.Add(constructorDeclaration);
				MemberDeclarations.Add(constructorDeclaration);
				constructorDeclaration.TypeDeclaration = this;
			}

			if (BaseType != null)
			{
				// This check runs only for classes with a base. Any table entry still marked
				// abstract is an inherited abstract member that no override replaced, because this
				// class's own abstract members reach the table only when the class is abstract.
				if (Modifier != ClassModifier.Abstract)
					foreach (ClassMemberDeclarationNode member in vft)
						if (member.OtherModifiers.Contains(TypeMemberModifier.Abstract))
							AddError(CompilerErrorCode.TypeDoesNotImplementInheritedAbstractMember, this, member);
				// Every member, including the constructors synthesized above, is checked against
				// each base class; only the nearest hidden member is reported.
				foreach (ClassMemberDeclarationNode member in MemberDeclarations)
				{
					ClassMemberDeclarationNode hiddenMember = GetHiddenMember(member);
					if (hiddenMember != null)
					{
						if (hiddenMember.OtherModifiers.Contains(TypeMemberModifier.Abstract))
							AddError(member.Position, CompilerErrorCode.MemberHidesInheritedAbstractMember, member, hiddenMember);
						else
							AddError(member.Position, CompilerErrorCode.ClassMemberHidesInheritedMember, member, hiddenMember);
					}
				}

			}
			// Early returns above skip this assignment and leave the table unset; copying from a
			// base class allows for that by checking the base table for null.
			virtualFunctionMemberTable = vft.ToArray();
		}


		public override void AnalyzeExecutableCode()
		{
			base.AnalyzeExecutableCode();
		}


		public int InstanceFieldsCount
		{
			get { return instanceFieldCount; }
		}

		public int StaticFieldsCount
		{
			get { return staticFieldCount; }
		}

		/// <summary>
		/// Returns the first static constructor in list order, or null when there is none.
		/// </summary>
		public ConstructorDeclarationNode GetStaticConstructor()
		{
			ConstructorDeclarationNode constructor = null;
			foreach (ConstructorDeclarationNode ctor in Constructors)
			{
				if (ctor.OtherModifiers.Contains(TypeMemberModifier.Static))
				{
					constructor = ctor;
					break;
				}
			}
			return constructor;
		}

		/// <summary>
		/// Counts declared and synthesized non-static constructors; AnalyzeDeclaration uses a count
		/// of zero to decide whether to add a default one.
		/// </summary>
		public int GetInstanceConstructorsCount()
		{
			int count = 0;
			foreach (ConstructorDeclarationNode ctor in Constructors)
				if (!ctor.OtherModifiers.Contains(TypeMemberModifier.Static))
					count++;
			return count;
		}

		/// <summary>
		/// Builds a new list on each call, holding the constructors accessible from the given type
		/// in declaration order, with synthesized ones last.
		/// </summary>
		public IList<IOverloadable> GetAccessibleConstructors(TypeDeclarationNode typeDeclarationNode)
		{
			List<IOverloadable> constructors = new List<IOverloadable>();
			foreach (ConstructorDeclarationNode constructor in Constructors)
				if (constructor.IsAccessibleIn(typeDeclarationNode))
					constructors.Add(constructor);
			return constructors;
		}

		/// <summary>
		/// Walks the base chain from the direct base upward and returns the first method that
		/// matches name and signature and that this class can access, so the nearest ancestor wins.
		/// Returns null when nothing matches. Each base must be a ClassDeclarationNode for the cast
		/// to succeed.
		/// </summary>
		private MethodDeclarationNode FindAccessibleOverrideBaseTo(MethodDeclarationNode method)
		{
			ClassDeclarationNode classType = BaseType != null ? (ClassDeclarationNode)BaseType.TypeDeclaration : null;
			while (classType != null)
			{
				foreach (MethodDeclarationNode methodBase in classType.Methods)
					if (methodBase.Name == method.Name && methodBase.HasSameSignatureAs(method) && methodBase.IsAccessibleIn(this))
						return methodBase;
				classType = classType.BaseType != null ? (ClassDeclarationNode)classType.BaseType.TypeDeclaration : null;

			}
			return null;
		}

		/// <summary>
		/// Unlike the method version, properties match by name alone; type and accessor
		/// compatibility are left to CheckOverrideProperty.
		/// </summary>
		private PropertyDeclarationNode FindAccessibleOverrideBaseTo(PropertyDeclarationNode property)
		{
			ClassDeclarationNode classType = BaseType != null ? (ClassDeclarationNode)BaseType.TypeDeclaration : null;
			while (classType != null)
			{
				foreach (PropertyDeclarationNode propertyBase in classType.Properties)
					if (propertyBase.Name == property.Name && propertyBase.IsAccessibleIn(this))
						return propertyBase;
				classType = classType.BaseType != null ? (ClassDeclarationNode)classType.BaseType.TypeDeclaration : null;
			}
			return null;
		}

		/// <summary>
		/// Reports every mismatch rather than stopping at the first, and returns true only when
		/// none was found; a missing base returns false at once. Return types are compared by
		/// declaration identity, and the access modifier must equal the base's exactly.
		/// </summary>
		private bool CheckOverrideMethod(MethodDeclarationNode method, MethodDeclarationNode overrideBase)
		{
			bool success = true;
			if (overrideBase == null)
			{
				AddError(method.Position, CompilerErrorCode.NoSuitableMemberFoundToOverride, method);
				return false;
			}

			if (!overrideBase.OtherModifiers.Contains(TypeMemberModifier.Abstract) && !overrideBase.OtherModifiers.Contains(TypeMemberModifier.Virtual) && !overrideBase.OtherModifiers.Contains(TypeMemberModifier.Override))
			{
				AddError(method.Position, CompilerErrorCode.OverrideBaseMemberIsNotAbstractVirtualOrOverride, method, overrideBase);
				success = false;
			}

			if (overrideBase.Type.TypeDeclaration != method.Type.TypeDeclaration)
			{
				AddError(method.Position, CompilerErrorCode.CannotChangeReturnTypeWhenOverriding, method, overrideBase);
				success = false;
			}

			if (overrideBase.ProtectionModifier != method.ProtectionModifier)
			{
				AddError(method.Position, CompilerErrorCode.CannotChangeAccessModifierWhenOverriding, method, overrideBase.ProtectionModifier.ToString().ToLower(), overrideBase);
				success = false;
			}

			return success;
		}

		/// <summary>
		/// Runs the same checks as CheckOverrideMethod plus accessor rules. The override may leave
		/// out an accessor the base has, but it may not add one the base lacks; for example, a
		/// get-only base cannot be overridden with a set accessor.
		/// </summary>
		private bool CheckOverrideProperty(PropertyDeclarationNode property, PropertyDeclarationNode overrideBase)
		{
			bool success = true;
			if (overrideBase == null)
			{
				AddError(property.Position, CompilerErrorCode.NoSuitableMemberFoundToOverride, property);
				return false;
			}

			if (!overrideBase.OtherModifiers.Contains(TypeMemberModifier.Abstract) && !overrideBase.OtherModifiers.Contains(TypeMemberModifier.Virtual) && !overrideBase.OtherModifiers.Contains(TypeMemberModifier.Override))
			{
				AddError(property.Position, CompilerErrorCode.OverrideBaseMemberIsNotAbstractVirtualOrOverride, property, overrideBase);
				success = false;
			}


			if (overrideBase.Type.TypeDeclaration != property.Type.TypeDeclaration)
			{
				AddError(property.Position, CompilerErrorCode.CannotChangeReturnTypeWhenOverriding, property, overrideBase);
				success = false;
			}

			if (overrideBase.ProtectionModifier != property.ProtectionModifier)
			{
				AddError(property.Position, CompilerErrorCode.CannotChangeAccessModifierWhenOverriding, property, overrideBase.ProtectionModifier.ToString().ToLower(), overrideBase);
				success = false;
			}

			if (overrideBase.GetAccessor == null && property.GetAccessor != null)
			{
				AddError(property.Position, CompilerErrorCode.CannotOverrideBecauseBasePropertyDoesNotHaveGetAccessor, property, overrideBase);
				success = false;
			}

			if (overrideBase.SetAccessor == null && property.SetAccessor != null)
			{
				AddError(property.Position, CompilerErrorCode.CannotOverrideBecauseBasePropertyDoesNotHaveSetAccessor, property, overrideBase);
				success = false;
			}

			return success;
		}

		/// <summary>
		/// Finds the nearest base member that this one hides: same name, accessible from this
		/// class, and this member not marked override. Two methods hide each other only when their
		/// signatures match; any other pairing, such as a field against a method, hides by name
		/// alone. The walk also stops at a class whose base type resolves to itself.
		/// </summary>
		protected ClassMemberDeclarationNode GetHiddenMember(ClassMemberDeclarationNode member)
		{
			for (ClassDeclarationNode classType = BaseType != null ? (ClassDeclarationNode)BaseType.TypeDeclaration : null; classType != null; classType = classType.BaseType != null && classType.BaseType.TypeDeclaration != classType ? (ClassDeclarationNode)classType.BaseType.TypeDeclaration : null)
			{
				foreach (ClassMemberDeclarationNode memberBase in classType.MemberDeclarations)
					if (memberBase.Name == member.Name && memberBase.IsAccessibleIn(this) && !member.OtherModifiers.Contains(TypeMemberModifier.Override) && (member.DeclarationType != DeclarationType.Method || memberBase.DeclarationType != DeclarationType.Method || ((MethodDeclarationNode)memberBase).HasSameSignatureAs((MethodDeclarationNode)member)))
						return memberBase;

			}

			return null;
		}

		/// <summary>
		/// Collects non-static fields from this class first and then from each base upward. In the
		/// resulting array, derived-class fields come before inherited ones, unlike their slot
		/// indexes, where inherited fields come first.
		/// </summary>
		public FieldDeclarationNode[] GetAllInstanceFields()
		{
			List<FieldDeclarationNode> fields = new List<FieldDeclarationNode>();

			ClassDeclarationNode type = this;
			while (type != null)
			{
				foreach (FieldDeclarationNode field in type.Fields)
					if (!field.OtherModifiers.Contains(TypeMemberModifier.Static))
						fields.Add(field);
				type = type.BaseType != null ? (ClassDeclarationNode)type.BaseType.TypeDeclaration : null;
			}
			return fields.ToArray();
		}
    }
}
