/*
 * Represents one compiler diagnostic. The constructor formats the message template for its code
 * with the given arguments. It marks the diagnostic as a warning when the code appears in the
 * warnings table. Instances sort by file, line and column.
 */
using System;

namespace MiniCSharpInterpreter {
	public class CompilerError : IComparable<CompilerError> {
		
		public readonly CompilerErrorCode Code;

		public readonly Position Position;

		public readonly string Message;
		
		public readonly string File;

		public readonly bool IsWarning;

		/// <summary>
		/// Codes listed here produce warnings; any other code is reported as an error.
		/// </summary>
		private static CompilerErrorCode[] warnings = new CompilerErrorCode[] { CompilerErrorCode.ClassMemberHidesInheritedMember,
																				CompilerErrorCode.TheVariableIsAssignedButItsValieIsNeverUsed,
																				CompilerErrorCode.TheVariableIsDeclaredButNeverUsed,
																				CompilerErrorCode.LibraryFileCouldNotBeLoaded,
																				CompilerErrorCode.UnreachableCodeDetected,
																				CompilerErrorCode.MCS1006,
																				CompilerErrorCode.MCS1007,
																				CompilerErrorCode.MCS1008,
																				CompilerErrorCode.MCS1009,
																				CompilerErrorCode.MCS1010 };

		public CompilerError(Position pos, string file, CompilerErrorCode code, params object[] args) {
			this.Code = code;
			this.Message = string.Format(CompilerErrorMessages.GetMessage(code), args);
			this.Position = pos;
			this.File = file;
			this.IsWarning = Array.IndexOf<CompilerErrorCode>(warnings, code) >= 0;
		}


		public int CompareTo(CompilerError other) {
			// Diagnostics with an empty file name sort after every diagnostic that has one, and
			// compare equal to each other whatever their positions. Otherwise the order is file
			// name, then line, then column.
			if (File == "" || other.File == "") {
				return other.File != "" ? 1 : (File != "" ? -1 : 0);
			} else {
				int cmp = File.CompareTo(other.File);
				if (cmp == 0) {
					cmp = Position.Line.CompareTo(other.Position.Line);
				}
				if (cmp == 0) {
					cmp = Position.Column.CompareTo(other.Position.Column);
				}
				return cmp;
			}
		}

	}

}
