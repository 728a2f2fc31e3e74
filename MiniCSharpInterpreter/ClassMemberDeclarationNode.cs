/*
 * Builds a class member declaration from a name, a type reference and a declaration kind, then
 * collects its modifiers. The list-node overload pulls the modifier out of each node and passes
 * them to the array overload. That overload keeps one protection modifier and a set of other
 * modifiers, reporting errors on repeats.
 */
using System;
using System.Collections.Generic;

namespace MiniCSharpInterpreter
{
	[Serializable]
	/// <summary>
	/// Represents a class member declaration.
	/// </summary>
	internal class ClassMemberDeclarationNode : TypeMemberDeclarationNode
	{
		//Constructors.
		public ClassMemberDeclarationNode(string name, TypeReferenceNode type,
			DeclarationType declarationType)
			: base(name, declarationType)
		{
			this.type = type;
		}

		public void SetModifiers(ListNode modifs)
		{
			List<TypeMemberModifier> list = new List<TypeMemberModifier>();
			// Every element of the list must be a TypeMemberModifierNode, because the foreach
			// casts to it.
			foreach (TypeMemberModifierNode node in modifs)
			{
				list.Add(node.TypeMemberModifier);
			}
			SetModifiers(list.ToArray());
		}

		public void SetModifiers(params TypeMemberModifier[] modifs)
		{
			foreach (TypeMemberModifier modifier in modifs)
			{
				switch (modifier)
				{
					case TypeMemberModifier.Public:
					case TypeMemberModifier.Protected:
					case TypeMemberModifier.Private:
						// Only the first access modifier is kept: 'public public' reports a
						// duplicate, 'public private' reports more than one protection modifier,
						// and public stays in both cases.
						if (protectionModifier == TypeMemberModifier.None)
						{
							protectionModifier = modifier;
						}
						else
						{
							if (modifier == protectionModifier)
							{
								AddError(CompilerErrorCode.DupliciteModifier,
									modifier.ToString().ToLower());
							}
							else
							{
								AddError(CompilerErrorCode.MoreThanOneProtectionModifier);
							}
						}
						break;
					default:
						// Each other modifier is kept once; a repeat is reported as a duplicate
						// using its lowercased name, e.g. Static gives static.
						if (!otherModifiers.Contains(modifier))
						{
							otherModifiers.Add(modifier);
						}
						else
						{
							AddError(CompilerErrorCode.DupliciteModifier,
								modifier.ToString().ToLower());
						}
						break;
				}
			}
		}
	}
}
