/*
 * Picks the zero value a variable of the given type starts with, matched by type name; any type
 * that matches no branch falls back to the shared null object.
 */
using System;
namespace MiniCSharpInterpreter {
	internal static class DefaultValue {
		public static ObjectData GetDefaultValue(TypeDeclarationNode type) {
			ObjectData defaultObject = NullObjectData.NullObject;
			if(type.Name == "bool" || type.Name == "byte") {
				defaultObject = new Int8ObjectData(0);
			}
			else if(type.Name == "short" || type.Name == "char") {
				defaultObject = new Int16ObjectData(0);
			}
			else if(type.Name == "int" || type.DerivesFrom(MiniCSharpCompiler.CurrentCompiler.TypeTable.GetType("Enum"))) {
				defaultObject = new Int32ObjectData(0);
			}
			else if(type.Name == "long") {
				defaultObject = new Int64ObjectData(0);
			}
			else if(type.Name == "float") {
				defaultObject = new Float32ObjectData(0f);
			}
			else if(type.Name == "double") {
				defaultObject = new Float64ObjectData(0.0);
			}
			else if(type.Name == "decimal") {
				defaultObject = new DecimalObjectData(new decimal(0));
			}
			return defaultObject;
		}
	}
}
