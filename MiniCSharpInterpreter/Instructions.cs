/*
 * Builds the instruction list for one function member. Each Add overload accepts only the opcodes
 * that take its operand kind, wraps the operand in the matching instruction object and appends it.
 * Any other opcode throws ArgumentException. Labels are created unplaced and later pinned to the
 * index of the next instruction to be appended, so a branch can name a label before its target is
 * emitted. The return, break and continue labels are slots that callers set and read.
 */
using System;
using System.Collections.Generic;

namespace MiniCSharpInterpreter {
	[Serializable]
	class InstructionSequence {
		
		List<Instruction> list;
		/// <summary>
		/// Every label made by CreateLabel, whether placed or not.
		/// </summary>
		List<InstructionLabel> labels;
		FunctionMemberNode functionMember;
		
		/// <summary>
		/// These three labels are only stored for callers; nothing in this class reads or sets
		/// them.
		/// </summary>
		InstructionLabel returnLabel;

		InstructionLabel breakLabel;

		InstructionLabel continueLabel;

		public InstructionSequence(FunctionMemberNode member) {
			// Both lists start with zero capacity and grow as instructions and labels are added.
			list = new List<Instruction>(0);
			labels = new List<InstructionLabel>(0);
			functionMember = member;
		}

		public int Count {
			get {
				return list.Count;
			}
		}

		public Instruction this[int index] {
			get {
				return list[index];
			}
		}

		public FunctionMemberNode FunctionMember {
			get {
				return functionMember;
			}
		}

		public InstructionLabel ReturnLabel {
			get {
				return returnLabel;
			}
			set {
				returnLabel = value;
			}
		}
		
		public InstructionLabel BreakLabel {
			get {
				return breakLabel;
			}
			set {
				breakLabel = value;
			}
		}

		public InstructionLabel ContinueLabel {
			get {
				return continueLabel;
			}
			set {
				continueLabel = value;
			}
		}

		public void Add(InstructionCode code) {
			switch (code) {
				case InstructionCode.LoadNull:
					// LoadNull takes no operand and is stored as a constant-data instruction built
					// with no value.
					list.Add(new InstructionWithConstantData());
					break;
				case InstructionCode.Duplicate:
					// Duplicate without an operand gets the operand 1; the int overload also
					// accepts Duplicate with an explicit operand.
					list.Add(new InstructionWithInt(code, 1));
					break;




				case InstructionCode.LoadFromAddress:
				case InstructionCode.Pop:
				case InstructionCode.StoreToAddress:
				case InstructionCode.Add:
				case InstructionCode.Subtract:
				case InstructionCode.Multiply:
				case InstructionCode.Devide:
				case InstructionCode.Remainder:
				case InstructionCode.ShiftLeft:
				case InstructionCode.ShiftRight:
				case InstructionCode.Not:
				case InstructionCode.And:
				case InstructionCode.Or:
				case InstructionCode.Xor:
				case InstructionCode.Negate:
				case InstructionCode.Equal:
				case InstructionCode.LessThan:
				case InstructionCode.GreaterThan:
				case InstructionCode.LessOrEqualThan:
				case InstructionCode.GreaterOrEqualThan:
				case InstructionCode.Return:
					list.Add(new InstructionWithoutParameter(code));
					break;
				default:
					throw new ArgumentException("Wrong instruction code");
			}
		}

		public void Add(InstructionCode code, int val) {
			switch (code) {

				// LoadConstant with an int becomes constant data. The other opcodes listed here
				// keep the int as a plain operand.
				case InstructionCode.LoadConstant:
					list.Add(new InstructionWithConstantData(val));
					break;
				case InstructionCode.LoadLocal:
				case InstructionCode.LoadLocalAddress:
				case InstructionCode.LoadArgument:
				case InstructionCode.LoadArgumentAddress:
				case InstructionCode.LoadField:
				case InstructionCode.LoadFieldAddress:
				case InstructionCode.LoadElement:
				case InstructionCode.LoadElementAddress:
				case InstructionCode.StoreLocal:
				case InstructionCode.StoreArgument:
				case InstructionCode.StoreField:
				case InstructionCode.StoreElement:
				case InstructionCode.Duplicate:
					list.Add(new InstructionWithInt(code, val));
					break;

				default:
					throw new ArgumentException("Wrong instruction code");
			}
		}

		public void Add(InstructionCode code, TypeDeclarationNode type) {
			switch (code) {

				case InstructionCode.IsInstance:
				case InstructionCode.CastClass:
				case InstructionCode.NewArray:
				case InstructionCode.Box:
				case InstructionCode.Unbox:
					list.Add(new InstructionWithType(code, type));
					break;

				default:
					throw new ArgumentException("Wrong instruction code");
			}
		}

		public void Add(InstructionCode code, InstructionLabel label) {
			switch (code) {
				case InstructionCode.Branch:
				case InstructionCode.BranchIfZeroOrNull:
				case InstructionCode.BranchIfNotZeroOrNull:
					list.Add(new InstructionWithLabel(code, label));
					break;
				default:
					throw new ArgumentException("Wrong instruction code");
			}
		}

		public void Add(InstructionCode code, ConstructorDeclarationNode ctor) {
			switch (code) {
				case InstructionCode.NewObject:
					list.Add(new InstructionWithFunctionMember(code, ctor));
					break;
				default:
					throw new ArgumentException("Wrong instruction code");
			}
		}

		public void Add(InstructionCode code, FunctionMemberNode function) {
			switch (code) {
				case InstructionCode.Call:
					// A direct Call to an abstract member is rejected with
					// BadlyAssembledException, because an abstract member has no body to run.
					// CallVirtual accepts any member.
					if (function.OtherModifiers.Contains(TypeMemberModifier.Abstract)) {
						throw new BadlyAssembledException("Function member to call cannot be abstract");
					}
					list.Add(new InstructionWithFunctionMember(code, function));
					break;
				case InstructionCode.CallVirtual:
					list.Add(new InstructionWithFunctionMember(code, function));
					break;
				default:
					throw new ArgumentException("Wrong instruction code");
			}
		}

		public void Add(InstructionCode code, FieldDeclarationNode field) {
			switch (code) {

				case InstructionCode.LoadStaticField:
				case InstructionCode.LoadStaticFieldAddress:
				case InstructionCode.StoreStaticField:
					list.Add(new InstructionWithField(code, field));
					break;
				default:
					throw new ArgumentException("Wrong instruction code");
			}
		}

		public void Add(InstructionCode code, ObjectDataType type) {
			switch (code) {
				case InstructionCode.Convert:
					list.Add(new InstructionWithObjectDataType(code, type));
					break;
				default:
					throw new ArgumentException("Wrong instruction code");
			}
		}

		/// <summary>
		/// The overload is chosen by the static argument type. Add(LoadConstant, (byte)0) lands
		/// here and stores a byte constant, while Add(LoadConstant, 0) takes the int overload.
		/// </summary>
		public void Add(InstructionCode code, byte value) {
			switch (code) {
				// LoadConstant
				case InstructionCode.LoadConstant:
					list.Add(new InstructionWithConstantData(value));
					break;
				default:
					throw new ArgumentException("Wrong instruction code");
			}
		}
		public void Add(InstructionCode code, short value) {
			switch (code) {
				// LoadConstant
				case InstructionCode.LoadConstant:
					list.Add(new InstructionWithConstantData(value));
					break;
				default:
					throw new ArgumentException("Wrong instruction code");
			}
		}
		/// <summary>
		/// LoadString stores the text as constant data, while Custom passes it to
		/// InstructionWithDelegate.
		/// </summary>
		public void Add(InstructionCode code, string value) {
			switch (code) {
				// Load string constant
				case InstructionCode.LoadString:
					list.Add(new InstructionWithConstantData(value));
					break;

				case InstructionCode.Custom:
					list.Add(new InstructionWithDelegate(code, value));
					break;
				default:
					throw new ArgumentException("Wrong instruction code");
			}
		}
		public void Add(InstructionCode code, long value) {
			switch (code) {
				// LoadConstant
				case InstructionCode.LoadConstant:
					list.Add(new InstructionWithConstantData(value));
					break;

				default:
					throw new ArgumentException("Wrong instruction code");
			}
		}
		public void Add(InstructionCode code, float value) {
			switch (code) {
				// LoadConstant
				case InstructionCode.LoadConstant:
					list.Add(new InstructionWithConstantData(value));
					break;
				default:
					throw new ArgumentException("Wrong instruction code");
			}
		}
		public void Add(InstructionCode code, double value) {
			switch (code) {
				// LoadConstant
				case InstructionCode.LoadConstant:
					list.Add(new InstructionWithConstantData(value));
					break;
				default:
					throw new ArgumentException("Wrong instruction code");
			}
		}
		public void Add(InstructionCode code, decimal value) {
			switch (code) {
				// LoadConstant
				case InstructionCode.LoadConstant:
					list.Add(new InstructionWithConstantData(value));
					break;
				default:
					throw new ArgumentException("Wrong instruction code");
			}
		}

		/// <summary>
		/// This takes a value wrapper that is already built, such as Int64ObjectData, as the
		/// LoadConstant operand.
		/// </summary>
		public void Add(InstructionCode code, ValueTypeObjectData value) {
			switch (code) {
				// LoadConstant
				case InstructionCode.LoadConstant:
					list.Add(new InstructionWithConstantData(value));
					break;
				default:
					throw new ArgumentException("Wrong instruction code");
			}
		}

		public InstructionLabel CreateLabel() {
			InstructionLabel label = new InstructionLabel();
			labels.Add(label);
			return label;
		}

		/// <summary>
		/// Placing a label pins it to list.Count, which is the index the next added instruction
		/// will get. For example, with 5 instructions emitted, the label points at index 5. A label
		/// that is already placed keeps its first location, so a second call does nothing.
		/// </summary>
		public void PlaceLabel(InstructionLabel l) {
			if (l.Location >= 0) {
				return;
			}
			l.Location = list.Count;
		}
	}

	[Serializable]
	internal class InstructionLabel {
		/// <summary>
		/// A value of -1 means not yet placed; PlaceLabel relies on this to tell new labels from
		/// placed ones.
		/// </summary>
		public int Location = -1;

		public InstructionLabel() {
		}
	}

}
