/*
 * Holds the message text for each interpretation exception code in a static hashtable that the
 * static constructor fills once. GetMessage looks a code up, and some texts carry {0} and {1}
 * placeholders for a caller to format.
 */
using System; 
namespace MiniCSharpInterpreter {
	internal class InterpretationExceptionMessages {
		static System.Collections.Hashtable items;
		static InterpretationExceptionMessages() {
			items = new System.Collections.Hashtable();
			FillIn();
		}
		public static string GetMessage(InterpretationExceptionCode code) {
			// A code that was never added yields null, because Hashtable's indexer returns null
			// for a missing key.
			return (string)items[code];
		}
		static void Add(InterpretationExceptionCode code, string message) {
			// Hashtable.Add throws on a duplicate key, so each code may be registered only once.
			items.Add(code, message);
		}
		static void FillIn() {
			Add(InterpretationExceptionCode.InvalidCastOperation, "Cannot cast instance of type '{0}' to type '{1}'");
			Add(InterpretationExceptionCode.NullReference, "Object reference not set to an instance of an object");
			Add(InterpretationExceptionCode.IndexOutOfRange, "Index is outside the bounds of array");
			Add(InterpretationExceptionCode.DivisionByZero, "Attemt to devide by zero");
			Add(InterpretationExceptionCode.ArrayTypeMismatch, "Attempted to store an element of the incorrect type into the array");			
			Add(InterpretationExceptionCode.InvalidFormatString, "Format string is invalid");
			Add(InterpretationExceptionCode.DimesionLengthCannotBeNegative, "Dimension length in any array creation is negative");
			Add(InterpretationExceptionCode.InvalidArgument, "Invalid argument in '{0}': {1}");
		}
	}
}
