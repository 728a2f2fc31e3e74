/*
 * Wraps primitive numbers as runtime value-type data, with one class for each of byte, short, int,
 * long, float, double and decimal. Each class stores its number in a public writable Value field
 * and reports a matching ObjectDataType tag through Type. ValueAsObject hands out the boxed
 * number. Equality, hashing and ordering are all based on Value alone.
 */
using System;

namespace MiniCSharpInterpreter {
	[Serializable]
	public class Int8ObjectData : ValueTypeObjectData, IComparable {
		
		/// <summary>
		/// Holds an unsigned byte, so values range from 0 to 255.
		/// </summary>
		public byte Value;

		public Int8ObjectData(byte value) {
			this.Value = value;
		}

		internal override ObjectDataType Type {
			get {
				return ObjectDataType.Int8;
			}
		}

		public override object ValueAsObject {
			get {
				return Value;
			}
		}

		/// <summary>
		/// Equal only to another Int8ObjectData, or a subclass, holding the same value. Wrappers of
		/// different widths never compare equal, so Int8ObjectData(1) differs from
		/// Int16ObjectData(1).
		/// </summary>
		public override bool Equals(object obj) {
			Int8ObjectData objData = obj as Int8ObjectData;
			return objData != null && objData.Value == Value;
		}

		/// <summary>
		/// The hash follows Value, which is writable, so an instance changed while it is a
		/// dictionary or set key is no longer found under its new hash.
		/// </summary>
		public override int GetHashCode() {
			return Value.GetHashCode();
		}

		public int CompareTo(Int8ObjectData other) {
			return Value.CompareTo(other.Value);
		}

		/// <summary>
		/// The argument is cast to Int8ObjectData, so an object of any other type throws
		/// InvalidCastException. A null argument throws NullReferenceException when its Value is
		/// read.
		/// </summary>
		public int CompareTo(object obj) {
			return Value.CompareTo(((Int8ObjectData)obj).Value);
		}

	}

	[Serializable]
	public class Int16ObjectData : ValueTypeObjectData, IComparable {
		
		public short Value;

		public Int16ObjectData(short value) {
			this.Value = value;
		}

		internal override ObjectDataType Type {
			get {
				return ObjectDataType.Int16;
			}
		}

		public override object ValueAsObject {
			get {
				return Value;
			}
		}

		public override bool Equals(object obj) {
			Int16ObjectData objData = obj as Int16ObjectData;
			return objData != null && objData.Value == Value;
		}
		
		public override int GetHashCode() {
			return Value.GetHashCode();
		}

		public int CompareTo(Int16ObjectData other) {
			return Value.CompareTo(other.Value);
		}

		public int CompareTo(object obj) {
			return Value.CompareTo(((Int16ObjectData)obj).Value);
		}

	}


	
	[Serializable]
	public class Int32ObjectData : ValueTypeObjectData, IComparable {
		
		public int Value;

		public Int32ObjectData(int value) {
			this.Value = value;
		}

		internal override ObjectDataType Type {
			get {
				return ObjectDataType.Int32;
			}
		}

		public override object ValueAsObject {
			get {
				return Value;
			}
		}

		/// <summary>
		/// The as-cast gives null for other wrapper classes, so Int32ObjectData(5) is not Equal to
		/// Int64ObjectData(5).
		/// </summary>
		public override bool Equals(object obj) {
			Int32ObjectData objData = obj as Int32ObjectData;
			return objData != null && objData.Value == Value;
		}
		
		public override int GetHashCode() {
			return Value.GetHashCode();
		}

		public int CompareTo(Int32ObjectData other) {
			return Value.CompareTo(other.Value);
		}

		public int CompareTo(object obj) {
			return Value.CompareTo(((Int32ObjectData)obj).Value);
		}

	}

	[Serializable]
	public class Int64ObjectData : ValueTypeObjectData, IComparable {
		
		public long Value;

		public Int64ObjectData(long value) {
			this.Value = value;
		}

		internal override ObjectDataType Type {
			get {
				return ObjectDataType.Int64;
			}
		}

		public override object ValueAsObject {
			get {
				return Value;
			}
		}

		public override bool Equals(object obj) {
			Int64ObjectData objData = obj as Int64ObjectData;
			return objData != null && objData.Value == Value;
		}
		
		public override int GetHashCode() {
			return Value.GetHashCode();
		}

		public int CompareTo(Int64ObjectData other) {
			return Value.CompareTo(other.Value);
		}

		/// <summary>
		/// Ordering follows long.CompareTo; for example, -3 compared with 2 gives a negative
		/// result.
		/// </summary>
		public int CompareTo(object obj) {
			return Value.CompareTo(((Int64ObjectData)obj).Value);
		}

	}

	[Serializable]
	public class Float32ObjectData : ValueTypeObjectData, IComparable {
		
		public float Value;

		public Float32ObjectData(float value) {
			this.Value = value;
		}

		internal override ObjectDataType Type {
			get {
				return ObjectDataType.Float32;
			}
		}

		public override object ValueAsObject {
			get {
				return Value;
			}
		}

		public override bool Equals(object obj) {
			Float32ObjectData objData = obj as Float32ObjectData;
			// Uses the float == operator, so 0.0f and -0.0f compare Equal.
			return objData != null && objData.Value == Value;
		}
		
		public override int GetHashCode() {
			return Value.GetHashCode();
		}

		public int CompareTo(Float32ObjectData other) {
			return Value.CompareTo(other.Value);
		}

		public int CompareTo(object obj) {
			return Value.CompareTo(((Float32ObjectData)obj).Value);
		}

	}

	[Serializable]
	public class Float64ObjectData : ValueTypeObjectData, IComparable {
		
		public double Value;

		public Float64ObjectData(double value) {
			this.Value = value;
		}

		public override object ValueAsObject {
			get {
				return Value;
			}
		}

		internal override ObjectDataType Type {
			get {
				return ObjectDataType.Float64;
			}
		}

		public override bool Equals(object obj) {
			Float64ObjectData objData = obj as Float64ObjectData;
			// Same == comparison as Float32ObjectData, applied to double values.
			return objData != null && objData.Value == Value;
		}
		
		public override int GetHashCode() {
			return Value.GetHashCode();
		}

		public int CompareTo(Float64ObjectData other) {
			return Value.CompareTo(other.Value);
		}

		public int CompareTo(object obj) {
			return Value.CompareTo(((Float64ObjectData)obj).Value);
		}

	}

	[Serializable]
	public class DecimalObjectData : ValueTypeObjectData, IComparable {
		
		public decimal Value;

		public DecimalObjectData(decimal value) {
			this.Value = value;
		}

		internal override ObjectDataType Type {
			get {
				return ObjectDataType.Decimal;
			}
		}

		public override object ValueAsObject {
			get {
				return Value;
			}
		}

		public override bool Equals(object obj) {
			DecimalObjectData objData = obj as DecimalObjectData;
			// Decimal == ignores trailing zeros, so 1.0m and 1.00m are Equal, and decimal's
			// GetHashCode gives them the same hash.
			return objData != null && objData.Value == Value;
		}

		public override int GetHashCode() {
			return Value.GetHashCode();
		}

		public int CompareTo(DecimalObjectData other) {
			return Value.CompareTo(other.Value);
		}

		public int CompareTo(object obj) {
			return Value.CompareTo(((DecimalObjectData)obj).Value);
		}

	}

}
