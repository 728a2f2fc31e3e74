/*
 * Binds the script runtime's built-in members for strings, chars, numbers, arrays, enums, console
 * I/O, dates, parsing and math to host .NET code. Each bound method unwraps its arguments from the
 * interpreter's object-data types and calls the matching host operation. It then either wraps the
 * result and pushes it on the evaluation stack, or writes it into an instance, a static-field slot
 * or an out pointer. Host exceptions are handled in one of three ways: turned into
 * InterpretationException codes, turned into null, -1 or failure flags, or left to propagate in a
 * few members. Text conversions use the invariant culture, except the DateTime formatting members,
 * which use the host's current culture. The class also hands the runtime its embedded serialized
 * declarations through one cached stream.
 */
using System;
using System.Globalization;
using System.IO;

using MiniCSharpInterpreter;

namespace MiniCSharpBaseLibrary
{
    /// <summary>
    /// Native implementations of the script runtime's base types. Each static method is bound to
    /// the script member named in its attribute. It reads its arguments through GetArgument, with
    /// the instance at index 0 for instance members, and returns a result by pushing it on the
    /// evaluation stack. A script string is a ClassObjectData of type "string" whose field 0 holds
    /// a StringObjectData, and every method here builds and reads strings in that shape.
    /// </summary>
    public class MiniCSharpBaseLib : MiniCSharpLibrary
    {
        /// <summary>
        /// Created by the first call to GetSerializedContentStream and returned by every later
        /// call, so all callers share one stream object and its position.
        /// </summary>
        private Stream contentStream;
        /// <summary>
        /// The full contents of the embedded resource. The constructor loads them once, and they
        /// are copied into contentStream on the first request.
        /// </summary>
        private byte[] bytes;

        /// <summary>
        /// Reads the resource eagerly, so the resource stream can be closed by the using block
        /// before any caller asks for the content.
        /// </summary>
        public MiniCSharpBaseLib()
        {
            // The serialized declarations of BaseLibrary.mcs, embedded at build time.
            using (Stream resource = typeof(MiniCSharpBaseLib).Assembly.GetManifestResourceStream("mcsbaselib.bin"))
            {
                // The length comes from the resource stream itself, so a single ReadBytes call
                // captures the entire resource.
                bytes = new BinaryReader(resource).ReadBytes((int)resource.Length);
            }
        }

        /// <summary>
        /// Supplies the runtime with the serialized base-type declarations held in bytes.
        /// </summary>
        public override Stream GetSerializedContentStream()
        {
            // The stream is created on the first call only, so every later call returns the same
            // instance rather than a fresh copy of the bytes.
            if (contentStream == null)
            {
                contentStream = new MemoryStream();
                // The bytes are copied into an expandable MemoryStream rather than wrapped, so the
                // stream has its own buffer, separate from the bytes field.
                contentStream.Write(bytes, 0, bytes.Length);
            }
            return contentStream;
        }

        #region object

        // object.ToString()
        [CustomInstructionInterpretation("object.ToString()")]
        public static void objectToString(InterpretationEnvironment env)
        {
            // Only the instance's type name is used, so any ReferenceTypeObjectData passed as
            // argument 0 works here, whatever its fields hold.
            ReferenceTypeObjectData obj = (ReferenceTypeObjectData)env.GetArgument(0);

            // Returns the runtime type name of the instance, not its contents.
            ClassObjectData retVal = new ClassObjectData("string");
            retVal.Fields[0] = new StringObjectData(obj.TypeDeclarationName);
            env.PushEvalStack(retVal);
        }

        #endregion

        #region string

        // string.Length.get
        [CustomInstructionInterpretation("string.Length.get")]
        public static void stringLength(InterpretationEnvironment env)
        {
            ClassObjectData obj = (ClassObjectData)env.GetArgument(0);
            // Length counts UTF-16 code units, so a character outside the Basic Multilingual Plane
            // counts as 2.
            StringObjectData s = (StringObjectData)obj.Fields[0];

            env.PushEvalStack(new Int32ObjectData(s.Value.Length));
        }

        // string.Char(int)
        [CustomInstructionInterpretation("string.Char(int)")]
        public static void stringGetChar(InterpretationEnvironment env)
        {
            ClassObjectData obj = (ClassObjectData)env.GetArgument(0);
            StringObjectData s = (StringObjectData)obj.Fields[0];
            // The index is used exactly as given. A negative value fails in the same way as one
            // past the end, through the indexer's exception.
            Int32ObjectData idx = (Int32ObjectData)env.GetArgument(1);

            try
            {
                // A char is represented as an Int16ObjectData. Characters above 0x7FFF become
                // negative shorts and are cast back to the same char when read.
                env.PushEvalStack(new Int16ObjectData((short)s.Value[idx.Value]));
            }
            catch (IndexOutOfRangeException)
            {
                // An index outside 0..Length-1 is turned into the interpreter's own index error.
                throw new InterpretationException(InterpretationExceptionCode.IndexOutOfRange);
            }
        }

        // string.CompareTo(string)
        [CustomInstructionInterpretation("string.CompareTo(string)")]
        public static void stringCompareTo(InterpretationEnvironment env)
        {
            // The receiver is cast directly as a string object. The argument may be anything the
            // script passes, so only argument 1 is type-tested.
            ClassObjectData obj = (ClassObjectData)env.GetArgument(0);
            StringObjectData s1 = (StringObjectData)obj.Fields[0];
            ObjectData str2 = env.GetArgument(1);
            
            // See what the second arg is.
            string s2 = null;
            // Anything other than a string object, such as script null, is compared as a null
            // string. String.Compare orders null before every string and treats two nulls as
            // equal.
            if (str2 is ClassObjectData)
            {
                ClassObjectData obj2 = (ClassObjectData)env.GetArgument(1);
                // Example: "apple".CompareTo("banana") gives a negative number and equal text
                // gives 0. A non-string argument gives a positive number, because null sorts
                // before every string.
                s2 = ((StringObjectData)obj2.Fields[0]).Value;
            }
            
            // The comparison is culture-invariant and case-sensitive, so results do not depend on
            // the host machine's culture.
            env.PushEvalStack(new Int32ObjectData(String.Compare(s1.Value, s2, false,
                CultureInfo.InvariantCulture)));

        }

        // string.Compare(string,string,bool)
        [CustomInstructionInterpretation("string.Compare(string,string,bool)")]
        public static void stringCompare(InterpretationEnvironment env)
        {
            // This is a static member, so there is no receiver: the two strings are read from
            // indexes 0 and 1, and either may be script null.
            ObjectData str1 = env.GetArgument(0);
            string s1 = null;
            if (str1 is ClassObjectData)
            {
                ClassObjectData obj1 = (ClassObjectData)env.GetArgument(0);
                s1 = ((StringObjectData)obj1.Fields[0]).Value;
            }

            ObjectData str2 = env.GetArgument(1);
            // See what the second arg is.
            string s2 = null;
            if (str2 is ClassObjectData)
            {
                ClassObjectData obj2 = (ClassObjectData)env.GetArgument(1);
                s2 = ((StringObjectData)obj2.Fields[0]).Value;
            }

            // Example: Compare("abc", "ABC", true) gives 0. With false, the two texts differ and
            // the result is nonzero.
            Int8ObjectData ignoreCase = (Int8ObjectData)env.GetArgument(2);

            // Script bools are Int8 values, and any nonzero value means ignore case.
            env.PushEvalStack(new Int32ObjectData(String.Compare(s1, s2,
                ignoreCase.Value > 0, CultureInfo.InvariantCulture)));
        }

        // string.Concat(string[])
        [CustomInstructionInterpretation("string.Concat(string[])")]
        public static void stringConcat1(InterpretationEnvironment env)
        {
            // retVal is assigned in both branches, so the single push at the end covers the
            // null-array path and the normal path.
            ClassObjectData retVal = null;
            ObjectData arg0 = env.GetArgument(0);
            // A null array concatenates to the empty string.
            if (arg0 is NullObjectData)
            {
                // Empty string.
                retVal = new ClassObjectData("string");
                retVal.Fields[0] = new StringObjectData("");
            }
            else
            {
                // The Elements cast expects a one-dimensional ObjectData array. Each element is
                // then either script null or a string object.
                ArrayObjectData strings = (ArrayObjectData)arg0;
                ObjectData[] strs = (ObjectData[])strings.Elements;
                // The texts are gathered into a host string array first, so one String.Concat call
                // builds the whole result.
                string[] stringsArray = new string[strs.Length];
                for (int i = 0; i < stringsArray.Length; i++)
                {
                    // Null elements contribute nothing, so {"a", null, "b"} gives "ab".
                    if (strs[i] is NullObjectData)
                    {
                        stringsArray[i] = "";
                    }
                    else
                    {
                        ClassObjectData obj = (ClassObjectData)strs[i];
                        stringsArray[i] = ((StringObjectData)obj.Fields[0]).Value;
                    }
                }

                // Example: {"x", "yz"} gives "xyz", and an empty array gives the empty string.
                string s = String.Concat(stringsArray);

                retVal = new ClassObjectData("string");
                retVal.Fields[0] = new StringObjectData(s);
            }

            env.PushEvalStack(retVal);
        }

        // string.Equals(string,string)
        [CustomInstructionInterpretation("string.Equals(string,string)")]
        public static void stringEquals1(InterpretationEnvironment env)
        {
            // Both operands of this static overload may be script null, so each is type-tested. A
            // non-string leaves its side as null.
            ObjectData str1 = env.GetArgument(0);
            string s1 = null;
            if (str1 is ClassObjectData)
            {
                ClassObjectData obj1 = (ClassObjectData)env.GetArgument(0);
                s1 = ((StringObjectData)obj1.Fields[0]).Value;
            }
            ObjectData str2 = env.GetArgument(1);
            // See what the second arg is.
            string s2 = null;
            if (str2 is ClassObjectData)
            {
                ClassObjectData obj2 = (ClassObjectData)env.GetArgument(1);
                s2 = ((StringObjectData)obj2.Fields[0]).Value;
            }
            
            // Equality is a case-sensitive invariant comparison returning 0. Two nulls are equal,
            // and null never equals a string. The result is pushed as a 1/0 Int8 bool.
            env.PushEvalStack(new Int8ObjectData((byte)
                (String.Compare(s1, s2, false, CultureInfo.InvariantCulture) == 0 ? 1 : 0)));
        }

        // string.Equals(object)
        [CustomInstructionInterpretation("string.Equals(object)")]
        public static void stringEquals2(InterpretationEnvironment env)
        {
            // Unlike the static overload, this one casts the receiver straight to a string object.
            // Only the argument is tested for being a string.
            ClassObjectData thiz = (ClassObjectData)env.GetArgument(0);
            string thizStr = ((StringObjectData)thiz.Fields[0]).Value;

            ObjectData str2 = env.GetArgument(1);
            // See what the second arg is.
            string str2Str = null;
            // A non-string argument, such as a boxed int, is treated as null and so never equals
            // this string.
            if (str2 is ClassObjectData)
            {
                ClassObjectData obj2 = (ClassObjectData)env.GetArgument(1);
                str2Str = ((StringObjectData)obj2.Fields[0]).Value;
            }

            // Example: "ab".Equals("ab") pushes 1, and "ab".Equals("AB") pushes 0 because the
            // comparison does not ignore case.
            env.PushEvalStack(new Int8ObjectData((byte)
                (String.Compare(thizStr, str2Str, false, CultureInfo.InvariantCulture) == 0 ? 1 : 0)));
        }

        // string.FormatInternal(string,string[])
        [CustomInstructionInterpretation("string.FormatInternal(string,string[])")]
        public static void stringFormat(InterpretationEnvironment env)
        {
            // The result object is created up front and filled in by whichever branch runs, then
            // pushed once at the end.
            ClassObjectData retVal = new ClassObjectData("string");

            // The format string may itself be script null. Anything other than a string object is
            // treated as null.
            ObjectData a0 = env.GetArgument(0);
            string s1 = null;
            if (a0 is ClassObjectData)
            {
                ClassObjectData str = (ClassObjectData)env.GetArgument(0);
                s1 = ((StringObjectData)str.Fields[0]).Value;
            }
            // A null format string formats to the empty string without looking at the arguments.
            if (s1 == null)
            {
                retVal.Fields[0] = new StringObjectData("");
            }
            else
            {
                // Check 2nd arg.
                string[] args = null;
                ObjectData o1 = env.GetArgument(1);
                // A null argument array means no arguments. A format that still contains "{0}"
                // then throws FormatException and is reported as a malformed format.
                if (o1 is NullObjectData)
                {
                    // No args.
                    args = new string[0];
                }
                else
                {
                    // The signature takes string[], so each element already holds text or script
                    // null, and no further conversion is done here.
                    ArrayObjectData arrArgs = (ArrayObjectData)env.GetArgument(1);
                    ObjectData[] strs = (ObjectData[])arrArgs.Elements;
                    args = new string[strs.Length];
                    for (int i = 0; i <args.Length; i++)
                    {
                        // A null element (a ToString() that returned null) formats as empty text.
                        if (strs[i] is NullObjectData)
                        {
                            args[i] = "";
                        }
                        else
                        {
                            ClassObjectData str = (ClassObjectData)strs[i];
                            args[i] = ((StringObjectData)str.Fields[0]).Value;
                        }
                    }
                }

                try
                {
                    // The string array becomes String.Format's argument array, so {0} takes
                    // args[0]. Example: "{0}-{1}" with {"a", "b"} gives "a-b", and an alignment
                    // such as {0,3} pads "a" to "  a".
                    retVal.Fields[0] = new StringObjectData(String.Format(s1, args));
                }
                catch (System.FormatException)
                {
                    // Placeholder indexes beyond the argument count and unbalanced braces both end
                    // up here.
                    throw new InterpretationException(InterpretationExceptionCode.InvalidFormatString);
                }                    
            }

            env.PushEvalStack(retVal);
        }

        // string.Substring(int,int)
        [CustomInstructionInterpretation("string.Substring(int,int)")]
        public static void stringSubstring(InterpretationEnvironment env)
        {
            // The receiver's text is read into STR, which is later replaced by the substring. The
            // receiver object itself is never modified.
            ClassObjectData thiz = (ClassObjectData)env.GetArgument(0);
            string STR = ((StringObjectData)thiz.Fields[0]).Value;

            // Example: "hello".Substring(1, 3) gives "ell". A negative start or a negative length
            // also yields null rather than an error.
            int startIndex = ((Int32ObjectData)env.GetArgument(1)).Value;
            int length = ((Int32ObjectData)env.GetArgument(2)).Value;

            // An out-of-range start index or length returns script null instead of raising an
            // error. For example, "abc".Substring(2, 5) yields null.
            try
            {
                STR = STR.Substring(startIndex, length);
            }
            catch (ArgumentOutOfRangeException)
            {
                env.PushEvalStack(NullObjectData.NullObject);
                return;
            }

            // thiz is reused to hold a new string object for the result, so the value pushed is a
            // different object from the receiver.
            thiz = new ClassObjectData("string");
            thiz.Fields[0] = new StringObjectData(STR);
            env.PushEvalStack(thiz);
        }

        // string.ToUpper()
        [CustomInstructionInterpretation("string.ToUpper()")]
        public static void stringToUpper(InterpretationEnvironment env)
        {
            // A new string object is returned even when the text is already upper case.
            ClassObjectData thiz = (ClassObjectData)env.GetArgument(0);
            string STR = ((StringObjectData)thiz.Fields[0]).Value;

            thiz = new ClassObjectData("string");
            // The invariant culture makes the mapping the same on every host. For example, "i"
            // always becomes "I".
            thiz.Fields[0] = new StringObjectData(STR.ToUpper(CultureInfo.InvariantCulture));
            env.PushEvalStack(thiz);
        }

        // string.ToLower()
        [CustomInstructionInterpretation("string.ToLower()")]
        public static void stringToLower(InterpretationEnvironment env)
        {
            // Follows the same steps as ToUpper: read field 0, build a new string object with the
            // converted text, and push it.
            ClassObjectData thiz = (ClassObjectData)env.GetArgument(0);
            string STR = ((StringObjectData)thiz.Fields[0]).Value;

            thiz = new ClassObjectData("string");
            // Example: "MiXeD" becomes "mixed" whatever the host culture is.
            thiz.Fields[0] = new StringObjectData(STR.ToLower(CultureInfo.InvariantCulture));
            env.PushEvalStack(thiz);
        }

        #endregion

        #region char

        // char.ToString()
        [CustomInstructionInterpretation("char.ToString()")]
        public static void charToString(InterpretationEnvironment env)
        {
            // The receiver arrives as a box, so the char's Int16 payload is read from InnerValue
            // before it is cast to a char.
            BoxedObjectData iArg = (BoxedObjectData)env.GetArgument(0);

            // The boxed char is stored as a short and cast back to char before it is converted to
            // text.
            string s = ((char)((Int16ObjectData)(iArg.InnerValue)).Value).ToString(CultureInfo.InvariantCulture);

            ClassObjectData retVal = new ClassObjectData("string");
            retVal.Fields[0] = new StringObjectData(s);
            env.PushEvalStack(retVal);
        }

        // char.ToUpper(char)
        [CustomInstructionInterpretation("char.ToUpper(char)")]
        public static void charToUpper(InterpretationEnvironment env)
        {
            // This static member receives the char itself as an Int16 value, not a box as
            // char.ToString does.
            Int16ObjectData iArg = (Int16ObjectData)env.GetArgument(0);
            // ToUpperInvariant gives the same answer on every host. For example, 'q' becomes 'Q',
            // and characters with no upper-case form come back unchanged.
            char c = char.ToUpperInvariant((char)iArg.Value);
            // The char is stored back as a short, the same representation that string.Char(int)
            // produces.
            env.PushEvalStack(new Int16ObjectData((short)c));
        }

        // char.ToLower(char)
        [CustomInstructionInterpretation("char.ToLower(char)")]
        public static void charToLower(InterpretationEnvironment env)
        {
            Int16ObjectData iArg = (Int16ObjectData)env.GetArgument(0);
            // Example: 'Q' becomes 'q', and digits and punctuation come back unchanged.
            char c = char.ToLowerInvariant((char)iArg.Value);
            env.PushEvalStack(new Int16ObjectData((short)c));
        }

        #endregion

        #region bool

        // bool.ToString()
        [CustomInstructionInterpretation("bool.ToString()")]
        public static void boolToString(InterpretationEnvironment env)
        {
            // The receiver is a box whose inner value is the Int8 flag.
            BoxedObjectData iArg = (BoxedObjectData)env.GetArgument(0);

            // Any nonzero Int8 is true, and the text is "True" or "False".
            string s = (((Int8ObjectData)iArg.InnerValue).Value > 0).ToString(CultureInfo.InvariantCulture);

            ClassObjectData retVal = new ClassObjectData("string");
            retVal.Fields[0] = new StringObjectData(s);
            env.PushEvalStack(retVal);
        }

        #endregion

        #region byte

        // byte.ToString()
        [CustomInstructionInterpretation("byte.ToString()")]
        public static void byteToString(InterpretationEnvironment env)
        {
            // Value types reach ToString boxed, so each numeric ToString method unwraps InnerValue
            // and casts it to its expected object-data type. A box holding any other type fails
            // that cast.
            BoxedObjectData iArg = (BoxedObjectData)env.GetArgument(0);

            string s = ((Int8ObjectData)iArg.InnerValue).Value.ToString(CultureInfo.InvariantCulture);

            ClassObjectData retVal = new ClassObjectData("string");
            retVal.Fields[0] = new StringObjectData(s);
            env.PushEvalStack(retVal);
        }
        #endregion

        #region short

        // short.ToString()
        [CustomInstructionInterpretation("short.ToString()")]
        public static void shortToString(InterpretationEnvironment env)
        {
            // Example: a boxed short of -5 gives "-5". The invariant culture fixes the minus sign
            // that is used.
            BoxedObjectData iArg = (BoxedObjectData)env.GetArgument(0);

            string s = ((Int16ObjectData)iArg.InnerValue).Value.ToString(CultureInfo.InvariantCulture);

            ClassObjectData retVal = new ClassObjectData("string");
            retVal.Fields[0] = new StringObjectData(s);
            env.PushEvalStack(retVal);
        }
        #endregion

        #region int

        // int.ToString()
        [CustomInstructionInterpretation("int.ToString()")]
        public static void intToString(InterpretationEnvironment env)
        {
            // Integers print without group separators, so 1000000 gives "1000000".
            BoxedObjectData iArg = (BoxedObjectData)env.GetArgument(0);

            string s = ((Int32ObjectData)iArg.InnerValue).Value.ToString(CultureInfo.InvariantCulture);

            ClassObjectData retVal = new ClassObjectData("string");
            retVal.Fields[0] = new StringObjectData(s);
            env.PushEvalStack(retVal);
        }
        #endregion

        #region long

        // long.ToString()
        [CustomInstructionInterpretation("long.ToString()")]
        public static void longToString(InterpretationEnvironment env)
        {
            // The unboxing is the same as for int.ToString, and the full 64-bit range prints. For
            // example, long.MinValue gives "-9223372036854775808".
            BoxedObjectData iArg = (BoxedObjectData)env.GetArgument(0);

            string s = ((Int64ObjectData)iArg.InnerValue).Value.ToString(CultureInfo.InvariantCulture);

            ClassObjectData retVal = new ClassObjectData("string");
            retVal.Fields[0] = new StringObjectData(s);
            env.PushEvalStack(retVal);
        }
        #endregion

        #region float

        // float.float()
        [CustomInstructionInterpretation("float.float()")]
        public static void floatfloat(InterpretationEnvironment env)
        {
            // Static field slots 0 to 5 are filled in this exact order. The order has to match the
            // field layout the runtime uses for float, or the wrong constant lands in each field.
            ObjectData[] fieldValues = env.GetStaticFields("float");

            // float.Epsilon is the smallest positive float above zero, not the gap between 1 and
            // the next float.
            fieldValues[0] = new Float32ObjectData(float.Epsilon);
            // MinValue is the most negative finite float, not the smallest positive one.
            fieldValues[1] = new Float32ObjectData(float.MinValue);
            fieldValues[2] = new Float32ObjectData(float.MaxValue);
            // Host-side NaN compares unequal to itself, so testing for this value needs IsNaN
            // rather than equality.
            fieldValues[3] = new Float32ObjectData(float.NaN);
            fieldValues[4] = new Float32ObjectData(float.NegativeInfinity);
            fieldValues[5] = new Float32ObjectData(float.PositiveInfinity);
        }

        // float.CompareTo(float)
        [CustomInstructionInterpretation("float.CompareTo(float)")]
        public static void floatCompareTo(InterpretationEnvironment env)
        {
            // Unlike float.ToString, this method receives the receiver as the raw
            // Float32ObjectData rather than a box. The ordering is delegated to that object's
            // CompareTo.
            Float32ObjectData thiz = (Float32ObjectData)env.GetArgument(0);
            Float32ObjectData val = (Float32ObjectData)env.GetArgument(1);

            env.PushEvalStack(new Int32ObjectData(thiz.CompareTo(val)));
        }

        // float.IsNaN()
        [CustomInstructionInterpretation("float.IsNaN()")]
        public static void floatIsNaN(InterpretationEnvironment env)
        {
            // The receiver is read unboxed, as in CompareTo.
            Float32ObjectData thiz = (Float32ObjectData)env.GetArgument(0);

            // Boolean results throughout are pushed as Int8 1 for true and 0 for false.
            env.PushEvalStack(new Int8ObjectData((byte)(Single.IsNaN(thiz.Value) ? 1 : 0)));
        }

        // float.IsInfinity()
        [CustomInstructionInterpretation("float.IsInfinity()")]
        public static void floatIsInfinity(InterpretationEnvironment env)
        {
            // True for both positive and negative infinity. False for NaN and every finite value.
            Float32ObjectData thiz = (Float32ObjectData)env.GetArgument(0);

            env.PushEvalStack(
                new Int8ObjectData((byte)(Single.IsInfinity(thiz.Value) ? 1 : 0)));
        }

        // float.IsPositiveInfinity()
        [CustomInstructionInterpretation("float.IsPositiveInfinity()")]
        public static void floatIsPositiveInfinity(InterpretationEnvironment env)
        {
            // True only for PositiveInfinity. MaxValue and NaN both give 0.
            Float32ObjectData thiz = (Float32ObjectData)env.GetArgument(0);

            env.PushEvalStack(
                new Int8ObjectData((byte)(Single.IsPositiveInfinity(thiz.Value) ? 1 : 0)));
        }

        // float.IsNegativeInfinity()
        [CustomInstructionInterpretation("float.IsNegativeInfinity()")]
        public static void floatIsNegativeInfinity(InterpretationEnvironment env)
        {
            // True only for NegativeInfinity. MinValue, the most negative finite value, gives 0.
            Float32ObjectData thiz = (Float32ObjectData)env.GetArgument(0);

            env.PushEvalStack(
                new Int8ObjectData((byte)(Single.IsNegativeInfinity(thiz.Value) ? 1 : 0)));
        }

        // float.ToString()
        [CustomInstructionInterpretation("float.ToString()")]
        public static void floatToString(InterpretationEnvironment env)
        {
            // The invariant culture always uses '.' as the decimal separator, so 1.5 prints as
            // "1.5" even on hosts that use a comma. NaN prints as "NaN".
            BoxedObjectData iArg = (BoxedObjectData)env.GetArgument(0);

            string s = ((Float32ObjectData)iArg.InnerValue).Value.ToString(CultureInfo.InvariantCulture);

            ClassObjectData retVal = new ClassObjectData("string");
            retVal.Fields[0] = new StringObjectData(s);
            env.PushEvalStack(retVal);
        }
        #endregion

        #region double

        // double.double()
        [CustomInstructionInterpretation("double.double()")]
        public static void doubledouble(InterpretationEnvironment env)
        {
            // Same slot order as for float: Epsilon, MinValue, MaxValue, NaN, NegativeInfinity,
            // PositiveInfinity.
            ObjectData[] fieldValues = env.GetStaticFields("double");

            // double.Epsilon is the smallest positive double above zero, not the gap between 1 and
            // the next double.
            fieldValues[0] = new Float64ObjectData(double.Epsilon);
            // MinValue is the most negative finite double.
            fieldValues[1] = new Float64ObjectData(double.MinValue);
            fieldValues[2] = new Float64ObjectData(double.MaxValue);
            fieldValues[3] = new Float64ObjectData(double.NaN);
            fieldValues[4] = new Float64ObjectData(double.NegativeInfinity);
            fieldValues[5] = new Float64ObjectData(double.PositiveInfinity);
        }

        // double.CompareTo(double)
        [CustomInstructionInterpretation("double.CompareTo(double)")]
        public static void doubleCompareTo(InterpretationEnvironment env)
        {
            // The receiver arrives unboxed as a Float64ObjectData. The ordering comes from that
            // object's CompareTo and is pushed as an Int32.
            Float64ObjectData thiz = (Float64ObjectData)env.GetArgument(0);
            Float64ObjectData val = (Float64ObjectData)env.GetArgument(1);

            env.PushEvalStack(new Int32ObjectData(thiz.CompareTo(val)));
        }

        // double.IsNaN()
        [CustomInstructionInterpretation("double.IsNaN()")]
        public static void doubleIsNaN(InterpretationEnvironment env)
        {
            // Pushes 1 only for NaN. Infinities and finite values give 0.
            Float64ObjectData thiz = (Float64ObjectData)env.GetArgument(0);

            env.PushEvalStack(new Int8ObjectData((byte)(Double.IsNaN(thiz.Value) ? 1 : 0)));
        }

        // double.IsInfinity()
        [CustomInstructionInterpretation("double.IsInfinity()")]
        public static void doubleIsInfinity(InterpretationEnvironment env)
        {
            // Infinity of either sign gives 1, and NaN gives 0.
            Float64ObjectData thiz = (Float64ObjectData)env.GetArgument(0);

            env.PushEvalStack(
                new Int8ObjectData((byte)(Double.IsInfinity(thiz.Value) ? 1 : 0)));
        }

        // double.IsPositiveInfinity()
        [CustomInstructionInterpretation("double.IsPositiveInfinity()")]
        public static void doubleIsPositiveInfinity(InterpretationEnvironment env)
        {
            // True only for PositiveInfinity. MaxValue gives 0.
            Float64ObjectData thiz = (Float64ObjectData)env.GetArgument(0);

            env.PushEvalStack(
                new Int8ObjectData((byte)(Double.IsPositiveInfinity(thiz.Value) ? 1 : 0)));
        }

        // double.IsNegativeInfinity()
        [CustomInstructionInterpretation("double.IsNegativeInfinity()")]
        public static void doubleIsNegativeInfinity(InterpretationEnvironment env)
        {
            // True only for NegativeInfinity. MinValue gives 0.
            Float64ObjectData thiz = (Float64ObjectData)env.GetArgument(0);

            env.PushEvalStack(
                new Int8ObjectData((byte)(Double.IsNegativeInfinity(thiz.Value) ? 1 : 0)));
        }

        // double.ToString()
        [CustomInstructionInterpretation("double.ToString()")]
        public static void doubleToString(InterpretationEnvironment env)
        {
            // Example: 2.5 prints as "2.5" on any host, because the invariant culture always uses
            // '.'.
            BoxedObjectData iArg = (BoxedObjectData)env.GetArgument(0);

            string s = ((Float64ObjectData)iArg.InnerValue).Value.ToString(CultureInfo.InvariantCulture);

            ClassObjectData retVal = new ClassObjectData("string");
            retVal.Fields[0] = new StringObjectData(s);
            env.PushEvalStack(retVal);
        }
        #endregion

        #region decimal

        // decimal.CompareTo(decimal)
        [CustomInstructionInterpretation("decimal.CompareTo(decimal)")]
        public static void decimalCompareTo(InterpretationEnvironment env)
        {
            // Both operands arrive unboxed as DecimalObjectData, and the Int32 result comes from
            // the receiver's CompareTo.
            DecimalObjectData thiz = (DecimalObjectData)env.GetArgument(0);
            DecimalObjectData val = (DecimalObjectData)env.GetArgument(1);

            env.PushEvalStack(new Int32ObjectData(thiz.CompareTo(val)));
        }

        // decimal.ToString()
        [CustomInstructionInterpretation("decimal.ToString()")]
        public static void decimalToString(InterpretationEnvironment env)
        {
            // Decimal keeps its scale, so a value held as 1.50 prints as "1.50", not "1.5".
            BoxedObjectData iArg = (BoxedObjectData)env.GetArgument(0);

            string s = ((DecimalObjectData)iArg.InnerValue).Value.ToString(CultureInfo.InvariantCulture);

            ClassObjectData retVal = new ClassObjectData("string");
            retVal.Fields[0] = new StringObjectData(s);
            env.PushEvalStack(retVal);
        }
        #endregion

        #region Array

        // Array.Length.get
        [CustomInstructionInterpretation("Array.Length.get")]
        public static void ArrayLength(InterpretationEnvironment env)
        {
            // Elements is the host array behind the script array, so Length, Rank and GetLength
            // all read it directly.
            ArrayObjectData thiz = (ArrayObjectData)env.GetArgument(0);
            // Length counts elements across all dimensions, so a 2x3 array reports 6.
            env.PushEvalStack(new Int32ObjectData(thiz.Elements.Length));
        }

        // Array.Rank.get
        [CustomInstructionInterpretation("Array.Rank.get")]
        public static void ArrayRank(InterpretationEnvironment env)
        {
            // Rank is 1 for a one-dimensional array and 2 for a two-dimensional one.
            ArrayObjectData thiz = (ArrayObjectData)env.GetArgument(0);
            env.PushEvalStack(new Int32ObjectData(thiz.Elements.Rank));
        }

        // Array.GetLength(int)
        [CustomInstructionInterpretation("Array.GetLength(int)")]
        public static void ArrayGetLength(InterpretationEnvironment env)
        {
            ArrayObjectData thiz = (ArrayObjectData)env.GetArgument(0);

            // Example: for a 2x3 array, GetLength(0) is 2 and GetLength(1) is 3, while
            // GetLength(2) and GetLength(-1) both give -1.
            Int32ObjectData dimension = (Int32ObjectData)env.GetArgument(1);

            // A dimension outside 0..Rank-1 makes GetLength throw IndexOutOfRangeException. The
            // method then returns -1 instead of raising a script error.
            int len = -1;
            try
            {
                len = thiz.Elements.GetLength(dimension.Value);
            }
            catch (IndexOutOfRangeException)
            { }            

            env.PushEvalStack(new Int32ObjectData(len));
        }

        // Array.GetValue(int[])
        [CustomInstructionInterpretation("Array.GetValue(int[])")]
        public static void ArrayGetValue(InterpretationEnvironment env)
        {
            // Argument 1 is an int array holding one index per dimension, in dimension order.
            ArrayObjectData thiz = (ArrayObjectData)env.GetArgument(0);

            ArrayObjectData args = (ArrayObjectData)env.GetArgument(1);
            // Interpret these a ints.
            int[] indices = new int[args.Elements.GetLength(0)];
            // Each index is unwrapped from its Int32ObjectData into a host int array, the form
            // Array.GetValue takes. The number of indices must equal the array's rank, or GetValue
            // throws.
            for (int i = 0; i < indices.Length; i++)
            {
                indices[i] = ((Int32ObjectData)args.Elements.GetValue(i)).Value;
            }

            // Example: on a 2x3 array, indices {1, 2} read the last element. An index out of range
            // throws from GetValue and is not converted here.
            ObjectData operand = (ObjectData)thiz.Elements.GetValue(indices);
            // Value-type elements are stored raw, so they are boxed with the array's element type
            // name before being returned as an object. This lets later calls such as ToString find
            // the right type.
            if (operand is ValueTypeObjectData)
            {
                operand = new BoxedObjectData(thiz.ElementTypeDeclarationName,
                    (ValueTypeObjectData)operand);
            }
            // Reference elements, such as strings, class objects and script null, are pushed just
            // as they are stored.
            env.PushEvalStack(operand);
        }

        // Array.SetValue(object,int[])
        [CustomInstructionInterpretation("Array.SetValue(object,int[])")]
        public static void ArraySetValue(InterpretationEnvironment env)
        {
            // The argument order follows SetValue(object,int[]): the value is at index 1 and the
            // index array at index 2.
            ArrayObjectData thiz = (ArrayObjectData)env.GetArgument(0);
            ObjectData value = env.GetArgument(1);

            ArrayObjectData args = (ArrayObjectData)env.GetArgument(2);
            // Interpret these a ints.
            int[] indices = new int[args.Elements.GetLength(0)];
            // The indices are collected the same way as in GetValue, so their count must equal the
            // rank.
            for (int i = 0; i < indices.Length; i++)
            {
                indices[i] = ((Int32ObjectData)args.Elements.GetValue(i)).Value;
            }

            // See if the 'Value' instance is of an expected class.
            if (!env.DerivesFrom(((ReferenceTypeObjectData)value).TypeDeclarationName,
                thiz.ElementTypeDeclarationName))
            {
                // The check runs on the value as passed, box included, so it sees the box's type
                // name. Unboxing happens only after the check passes, and a rejected value leaves
                // the array unchanged.
                throw new InterpretationException(InterpretationExceptionCode.ArrayTypeMismatch);
            }

            // Unbox it, if necessary.
            if (value is BoxedObjectData)
            {
                // Array elements of value types are stored unboxed, matching what GetValue expects
                // when it re-boxes them on the way out.
                value = ((BoxedObjectData)value).InnerValue;
            }
            // Set it.
            thiz.Elements.SetValue(value, indices);
        }

        #endregion

        #region Enum

        // Enum.Equals(object)
        [CustomInstructionInterpretation("Enum.Equals(object)")]
        public static void EnumEquals(InterpretationEnvironment env)
        {
            // isEqual starts as false, so any condition that fails falls through to a 0 result.
            Boolean isEqual = false;

            BoxedObjectData thiz = (BoxedObjectData)env.GetArgument(0);
            // The as cast turns any argument that is not a box into null instead of throwing.
            BoxedObjectData operand
                = env.GetArgument(1) as BoxedObjectData;
            // Enums are equal only when both are boxed, both have the same enum type name, and
            // both have the same underlying int value. A non-boxed operand, including null, gives
            // false.
            if (operand != null && thiz.TypeDeclarationName == operand.TypeDeclarationName
                && ((Int32ObjectData)thiz.InnerValue).Value
                == ((Int32ObjectData)operand.InnerValue).Value)
            {
                isEqual = true;
            }

            env.PushEvalStack(
                new Int8ObjectData((byte)(isEqual ? 1 : 0)));
        }

        // Enum.ToString()
        [CustomInstructionInterpretation("Enum.ToString()")]
        public static void EnumToString(InterpretationEnvironment env)
        {
            // The enum's underlying value is read as an Int32ObjectData inside the box, the same
            // layout EnumEquals relies on.
            BoxedObjectData thiz = (BoxedObjectData)env.GetArgument(0);

            // The name lookup is done by the environment from the enum's type name and its int
            // value.
            string s = env.GetEnumName(thiz.TypeDeclarationName,
                ((Int32ObjectData)thiz.InnerValue).Value);

            ClassObjectData retVal = new ClassObjectData("string");
            retVal.Fields[0] = new StringObjectData(s);
            env.PushEvalStack(retVal);
        }

        #endregion

        #region Console

        // Console.WriteLine(string)
        [CustomInstructionInterpretation("Console.WriteLine(string)")]
        public static void ConsoleWriteLine1(InterpretationEnvironment env)
        {
            // Output goes to the environment's StdOutput writer rather than straight to the
            // process console.
            ObjectData o1 = env.GetArgument(0);
            // A null string writes an empty line instead of failing.
            if (o1 is NullObjectData)
            {
                env.StdOutput.WriteLine();
            }
            else
            {
                // For a string object, the text in field 0 is written followed by a line
                // terminator.
                ClassObjectData str1 = (ClassObjectData)o1;
                string s1 = ((StringObjectData)str1.Fields[0]).Value;

                env.StdOutput.WriteLine(s1);
            }
        }

        // Console.Write(string)
        [CustomInstructionInterpretation("Console.Write(string)")]
        public static void ConsoleWrite1(InterpretationEnvironment env)
        {
            // The argument is cast straight to a string object. No line terminator is added, so
            // successive Write calls continue on the same line.
            ObjectData o1 = env.GetArgument(0);
            ClassObjectData str1 = (ClassObjectData)o1;
            string s1 = ((StringObjectData)str1.Fields[0]).Value;

            env.StdOutput.Write(s1);
        }

        // Console.ReadLine()
        [CustomInstructionInterpretation("Console.ReadLine()")]
        public static void ConsoleReadLine(InterpretationEnvironment env)
        {
            // The string object is built before reading but is pushed only when a line was
            // actually read. At the end of input, script null is pushed instead.
            ClassObjectData retVal = new ClassObjectData("string");

            // At the end of input ReadLine returns null.
            string input = env.StdInput.ReadLine();
            retVal.Fields[0] = new StringObjectData(input);

            env.PushEvalStack(input == null ? (ObjectData)NullObjectData.NullObject : retVal);
        }

        // Console.Read()
        [CustomInstructionInterpretation("Console.Read()")]
        public static void ConsoleRead(InterpretationEnvironment env)
        {
            // Read returns -1 when no more input is available.
            Int32ObjectData retVal = new Int32ObjectData(env.StdInput.Read());
            // The int is pushed unchanged rather than as a char value, so the -1 end marker stays
            // distinct from every character code.
            env.PushEvalStack(retVal);
        }

        #endregion

        #region DateTime

        // DateTime.Now.get
        [CustomInstructionInterpretation("DateTime.Now.get")]
        public static void DateTimeNowget(InterpretationEnvironment env)
        {
            // A script DateTime is a ClassObjectData whose field 0 holds ticks, here taken from
            // local time. Every DateTime member rebuilds a DateTime from those ticks.
            long now = DateTime.Now.Ticks;
            // Ticks count 100-nanosecond intervals from the start of year 1. Only the count is
            // kept, not whether it was local or UTC.
            ClassObjectData retVal = new ClassObjectData("DateTime");
            retVal.Fields[0] = new Int64ObjectData(now);
            env.PushEvalStack(retVal);
        }
        
        // DateTime.Year.get
        [CustomInstructionInterpretation("DateTime.Year.get")]
        public static void DateTimeYearget(InterpretationEnvironment env)
        {
            ClassObjectData thiz = (ClassObjectData)env.GetArgument(0);
            Int64ObjectData thisVal = (Int64ObjectData)thiz.Fields[0];
            // Rebuilding from ticks gives a DateTime of unspecified kind, so the parts are read
            // exactly as stored, with no time-zone conversion.
            env.PushEvalStack(new Int32ObjectData(new DateTime(thisVal.Value).Year));
        }

        // DateTime.Month.get
        [CustomInstructionInterpretation("DateTime.Month.get")]
        public static void DateTimeMonthget(InterpretationEnvironment env)
        {
            ClassObjectData thiz = (ClassObjectData)env.GetArgument(0);
            Int64ObjectData thisVal = (Int64ObjectData)thiz.Fields[0];
            // Month is in 1..12.
            env.PushEvalStack(new Int32ObjectData(new DateTime(thisVal.Value).Month));
        }

        // DateTime.Day.get
        [CustomInstructionInterpretation("DateTime.Day.get")]
        public static void DateTimeDayget(InterpretationEnvironment env)
        {
            ClassObjectData thiz = (ClassObjectData)env.GetArgument(0);
            Int64ObjectData thisVal = (Int64ObjectData)thiz.Fields[0];
            // Day is the day of the month, in 1..31.
            env.PushEvalStack(new Int32ObjectData(new DateTime(thisVal.Value).Day));
        }

        // DateTime.Hour.get
        [CustomInstructionInterpretation("DateTime.Hour.get")]
        public static void DateTimeHourget(InterpretationEnvironment env)
        {
            ClassObjectData thiz = (ClassObjectData)env.GetArgument(0);
            Int64ObjectData thisVal = (Int64ObjectData)thiz.Fields[0];
            // Hour is on a 24-hour clock, in 0..23.
            env.PushEvalStack(new Int32ObjectData(new DateTime(thisVal.Value).Hour));
        }

        // DateTime.Minute.get
        [CustomInstructionInterpretation("DateTime.Minute.get")]
        public static void DateTimeMinuteget(InterpretationEnvironment env)
        {
            ClassObjectData thiz = (ClassObjectData)env.GetArgument(0);
            Int64ObjectData thisVal = (Int64ObjectData)thiz.Fields[0];
            // Minute is in 0..59.
            env.PushEvalStack(new Int32ObjectData(new DateTime(thisVal.Value).Minute));
        }

        // DateTime.Second.get
        [CustomInstructionInterpretation("DateTime.Second.get")]
        public static void DateTimeSecondget(InterpretationEnvironment env)
        {
            ClassObjectData thiz = (ClassObjectData)env.GetArgument(0);
            Int64ObjectData thisVal = (Int64ObjectData)thiz.Fields[0];
            // Second is in 0..59.
            env.PushEvalStack(new Int32ObjectData(new DateTime(thisVal.Value).Second));
        }

        // DateTime.Millisecond.get
        [CustomInstructionInterpretation("DateTime.Millisecond.get")]
        public static void DateTimeMillisecondget(InterpretationEnvironment env)
        {
            ClassObjectData thiz = (ClassObjectData)env.GetArgument(0);
            Int64ObjectData thisVal = (Int64ObjectData)thiz.Fields[0];
            // Millisecond is in 0..999. Tick precision finer than a millisecond is dropped.
            env.PushEvalStack(new Int32ObjectData(
                new DateTime(thisVal.Value).Millisecond));
        }

        // DateTime.DayOfYear.get
        [CustomInstructionInterpretation("DateTime.DayOfYear.get")]
        public static void DateTimeDayOfYearget(InterpretationEnvironment env)
        {
            ClassObjectData thiz = (ClassObjectData)env.GetArgument(0);
            Int64ObjectData thisVal = (Int64ObjectData)thiz.Fields[0];
            // DayOfYear is in 1..366, and the last day of a leap year gives 366.
            env.PushEvalStack(new Int32ObjectData(new DateTime(thisVal.Value).DayOfYear));
        }

        // DateTime.DayOfWeek.get
        [CustomInstructionInterpretation("DateTime.DayOfWeek.get")]
        public static void DateTimeDayOfWeekget(InterpretationEnvironment env)
        {
            ClassObjectData thiz = (ClassObjectData)env.GetArgument(0);
            Int64ObjectData thisVal = (Int64ObjectData)thiz.Fields[0];
            // DayOfWeek is exposed as its int value, with Sunday as 0 and Saturday as 6.
            env.PushEvalStack(new Int32ObjectData((int)(new DateTime(thisVal.Value).DayOfWeek)));
        }

        // DateTime.DateTime()
        [CustomInstructionInterpretation("DateTime.DateTime()")]
        public static void DateTimector(InterpretationEnvironment env)
        {
            // Static field 0 receives MinValue and static field 1 receives MaxValue, so this order
            // must match the script's DateTime static fields.
            ObjectData[] sfs = env.GetStaticFields("DateTime");

            // Each bound is a separate DateTime object holding the ticks of the host's MinValue or
            // MaxValue.
            ClassObjectData minValue = new ClassObjectData("DateTime");
            // MinValue holds 0 ticks.
            minValue.Fields[0] = new Int64ObjectData(DateTime.MinValue.Ticks);
            sfs[0] = minValue;
            ClassObjectData maxValue = new ClassObjectData("DateTime");
            // MaxValue holds the largest tick count a DateTime accepts, so every valid script
            // DateTime lies between the two fields.
            maxValue.Fields[0] = new Int64ObjectData(DateTime.MaxValue.Ticks);
            sfs[1] = maxValue;
        }

        // DateTime.DateTime(int,int,int,int,int,int,int)
        [CustomInstructionInterpretation("DateTime.DateTime(int,int,int,int,int,int,int)")]
        public static void DateTimector2(InterpretationEnvironment env)
        {
            // Argument 0 is the instance under construction. Its ticks are written in place and
            // nothing is pushed. The user arguments therefore start at index 1.
            int year = ((Int32ObjectData)env.GetArgument(1)).Value;
            int month = ((Int32ObjectData)env.GetArgument(2)).Value;
            int day = ((Int32ObjectData)env.GetArgument(3)).Value;
            int hour = ((Int32ObjectData)env.GetArgument(4)).Value;
            int minute = ((Int32ObjectData)env.GetArgument(5)).Value;
            int second = ((Int32ObjectData)env.GetArgument(6)).Value;
            int millisecond = ((Int32ObjectData)env.GetArgument(7)).Value;

            DateTime dt;

            try
            {
                // The host constructor checks each part, so a month of 13 or a second of 60 is
                // rejected.
                dt = new DateTime(year, month, day, hour, minute, second, millisecond);
            }
            catch (System.ArgumentOutOfRangeException e)
            {
                // ArgumentOutOfRangeException derives from ArgumentException, so this more
                // specific handler must come first. Both report InvalidArgument with the member
                // signature and the host message.
                throw new InterpretationException(InterpretationExceptionCode.InvalidArgument,
                    "DateTime.DateTime(int,int,int,int,int,int,int)", e.Message);
            }
            catch (System.ArgumentException e)
            {
                // Catches the remaining argument failures of the host constructor and reports them
                // with the same code and signature.
                throw new InterpretationException(InterpretationExceptionCode.InvalidArgument,
                    "DateTime.DateTime(int,int,int,int,int,int,int)", e.Message);
            }

            ((ClassObjectData)env.GetArgument(0)).Fields[0] = new Int64ObjectData(dt.Ticks);
        }

        // DateTime.IsLeapYear(int)
        [CustomInstructionInterpretation("DateTime.IsLeapYear(int)")]
        public static void DateTimeIsLeapYear(InterpretationEnvironment env)
        {
            // Years follow the Gregorian rule: divisible by 4, except centuries not divisible by
            // 400. The host method throws for a year outside 1..9999, and that error is not
            // converted.
            int year = ((Int32ObjectData)env.GetArgument(0)).Value;
            env.PushEvalStack(new Int8ObjectData(
                (byte)(DateTime.IsLeapYear(year) ? 1 : 0)));
        }

        // DateTime.DaysInMonth(int,int)
        [CustomInstructionInterpretation("DateTime.DaysInMonth(int,int)")]
        public static void DateTimeDaysInMonth(InterpretationEnvironment env)
        {
            // This is a static member, so year and month start at argument 0. Example: month 2
            // gives 29 in a leap year and 28 otherwise, and month 4 gives 30.
            int year = ((Int32ObjectData)env.GetArgument(0)).Value;
            int month = ((Int32ObjectData)env.GetArgument(1)).Value;
            // A month outside 1..12 makes DaysInMonth throw, and this method does not convert that
            // into a script error.
            env.PushEvalStack(new Int32ObjectData(
                DateTime.DaysInMonth(year, month)));
        }

        // DateTime.ToString()
        [CustomInstructionInterpretation("DateTime.ToString()")]
        public static void DateTimeToString(InterpretationEnvironment env)
        {
            ClassObjectData thiz = (ClassObjectData)env.GetArgument(0);
            // The stored ticks are rebuilt into a host DateTime before formatting.
            DateTime value = new DateTime(((Int64ObjectData)thiz.Fields[0]).Value);
            ClassObjectData retVal = new ClassObjectData("string");
            // This uses the host's current culture, unlike the numeric ToString methods, so the
            // output can differ between machines.
            retVal.Fields[0] = new StringObjectData(value.ToString());
            env.PushEvalStack(retVal);
        }

        // DateTime.ToShortDateString()
        [CustomInstructionInterpretation("DateTime.ToShortDateString()")]
        public static void DateTimeToShortDateString(InterpretationEnvironment env)
        {
            ClassObjectData thiz = (ClassObjectData)env.GetArgument(0);
            DateTime value = new DateTime(((Int64ObjectData)thiz.Fields[0]).Value);
            ClassObjectData retVal = new ClassObjectData("string");
            // As with ToString, the short date pattern comes from the host's current culture, so
            // field order and separators vary between machines.
            retVal.Fields[0] = new StringObjectData(value.ToShortDateString());
            env.PushEvalStack(retVal);
        }

        // DateTime.ToLongDateString()
        [CustomInstructionInterpretation("DateTime.ToLongDateString()")]
        public static void DateTimeToLongDateString(InterpretationEnvironment env)
        {
            ClassObjectData thiz = (ClassObjectData)env.GetArgument(0);
            DateTime value = new DateTime(((Int64ObjectData)thiz.Fields[0]).Value);
            ClassObjectData retVal = new ClassObjectData("string");
            // The long date text uses the current culture's long pattern, which may include day
            // and month names in the host language.
            retVal.Fields[0] = new StringObjectData(value.ToLongDateString());
            env.PushEvalStack(retVal);
        }

        // DateTime.ToShortTimeString()
        [CustomInstructionInterpretation("DateTime.ToShortTimeString()")]
        public static void DateTimeToShortTimeString(InterpretationEnvironment env)
        {
            ClassObjectData thiz = (ClassObjectData)env.GetArgument(0);
            DateTime value = new DateTime(((Int64ObjectData)thiz.Fields[0]).Value);
            ClassObjectData retVal = new ClassObjectData("string");
            // The short time text follows the current culture, which decides between a 12-hour and
            // a 24-hour clock.
            retVal.Fields[0] = new StringObjectData(value.ToShortTimeString());
            env.PushEvalStack(retVal);
        }

        // DateTime.ToLongTimeString()
        [CustomInstructionInterpretation("DateTime.ToLongTimeString()")]
        public static void DateTimeToLongTimeString(InterpretationEnvironment env)
        {
            ClassObjectData thiz = (ClassObjectData)env.GetArgument(0);
            DateTime value = new DateTime(((Int64ObjectData)thiz.Fields[0]).Value);
            ClassObjectData retVal = new ClassObjectData("string");
            // The long time text follows the current culture's long time pattern.
            retVal.Fields[0] = new StringObjectData(value.ToLongTimeString());
            env.PushEvalStack(retVal);
        }

        #endregion

        #region Parse

        // Parse.ToBool(string,out bool)
        [CustomInstructionInterpretation("Parse.ToBool(string,out bool)")]
        public static void ParseToBool(InterpretationEnvironment env)
        {
            // Argument 0 is the text, which may be script null. Argument 1 points at the caller's
            // out variable, which is written through SetValueAtPointer.
            ObjectData o1 = env.GetArgument(0);
            PointerData pArg = (PointerData)env.GetArgument(1);

            // retVal holds the default that is written on failure. It changes only when the
            // conversion succeeds.
            bool retVal = false;
            // Every Parse method follows the same steps. It pushes a 1 or 0 success flag as the
            // return value, then always writes the out variable. A failed parse writes the
            // default, so for "abc" the flag is 0 and the out bool is false. A script null is
            // treated as a failure, not as an error.
            if (o1 is ClassObjectData)
            {
                ClassObjectData str = (ClassObjectData)env.GetArgument(0);
                string s = ((StringObjectData)str.Fields[0]).Value;
                try
                {
                    // Convert.ToBoolean accepts "True" or "False" in any letter case, with
                    // surrounding white space. Any other text throws FormatException, which is
                    // reported here as a failed parse.
                    retVal = System.Convert.ToBoolean(s, CultureInfo.InvariantCulture);
                    // The success flag is pushed only after Convert returns. If the conversion
                    // throws, this push is skipped and the catch pushes 0 instead.
                    env.PushEvalStack(new Int8ObjectData((byte)1));
                }
                catch (FormatException)
                {
                    env.PushEvalStack(new Int8ObjectData((byte)0));
                }
            }
            else
            {
                // Script null, and any other argument that is not a string object, skips parsing
                // and reports failure.
                env.PushEvalStack(new Int8ObjectData((byte)0));
            }
            // Update the referenced variable in memory.
            env.SetValueAtPointer(pArg, new Int8ObjectData((byte)(retVal ? 1 : 0)));
        }

        // Parse.ToByte(string,out byte)
        [CustomInstructionInterpretation("Parse.ToByte(string,out byte)")]
        public static void ParseToByte(InterpretationEnvironment env)
        {
            ObjectData o1 = env.GetArgument(0);
            PointerData pArg = (PointerData)env.GetArgument(1);

            // Example: " 42 " parses to 42 because leading and trailing white space is allowed.
            // "-1" overflows a byte and fails.
            byte retVal = 0;
            if (o1 is ClassObjectData)
            {
                ClassObjectData str = (ClassObjectData)env.GetArgument(0);
                string s = ((StringObjectData)str.Fields[0]).Value;
                try
                {
                    // Out-of-range text fails like malformed text. For example, "256" overflows a
                    // byte, so the flag is 0 and the out value is 0.
                    retVal = System.Convert.ToByte(s, CultureInfo.InvariantCulture);
                    env.PushEvalStack(new Int8ObjectData((byte)1));
                }
                catch (FormatException)
                {
                    env.PushEvalStack(new Int8ObjectData((byte)0));
                }
                catch (OverflowException)
                {
                    env.PushEvalStack(new Int8ObjectData((byte)0));
                }
            }
            else
            {
                env.PushEvalStack(new Int8ObjectData((byte)0));
            }
            // Update the referenced variable in memory.
            env.SetValueAtPointer(pArg, new Int8ObjectData(retVal));
        }

        // Parse.ToChar(string,out char)
        [CustomInstructionInterpretation("Parse.ToChar(string,out char)")]
        public static void ParseToChar(InterpretationEnvironment env)
        {
            // The out char is written as an Int16, the runtime's char representation.
            ObjectData o1 = env.GetArgument(0);
            PointerData pArg = (PointerData)env.GetArgument(1);

            // A space is the value written to the out char when parsing fails.
            short retVal = (short)' ';
            if (o1 is ClassObjectData)
            {
                ClassObjectData str = (ClassObjectData)env.GetArgument(0);
                string s = ((StringObjectData)str.Fields[0]).Value;
                try
                {
                    // Convert.ToChar succeeds only for a string of exactly one character. Both ""
                    // and "ab" throw FormatException and count as failures.
                    retVal = (short)System.Convert.ToChar(s, CultureInfo.InvariantCulture);
                    env.PushEvalStack(new Int8ObjectData((byte)1));
                }
                catch (FormatException)
                {
                    env.PushEvalStack(new Int8ObjectData((byte)0));
                }
            }
            else
            {
                env.PushEvalStack(new Int8ObjectData((byte)0));
            }
            // Update the referenced variable in memory.
            env.SetValueAtPointer(pArg, new Int16ObjectData(retVal));
        }

        // Parse.ToShort(string,out short)
        [CustomInstructionInterpretation("Parse.ToShort(string,out short)")]
        public static void ParseToShort(InterpretationEnvironment env)
        {
            ObjectData o1 = env.GetArgument(0);
            PointerData pArg = (PointerData)env.GetArgument(1);

            // Example: "-32768" succeeds, while "32768" overflows, leaving a 0 flag and an out
            // value of 0.
            short retVal = 0;
            if (o1 is ClassObjectData)
            {
                ClassObjectData str = (ClassObjectData)env.GetArgument(0);
                string s = ((StringObjectData)str.Fields[0]).Value;
                try
                {
                    retVal = System.Convert.ToInt16(s, CultureInfo.InvariantCulture);
                    env.PushEvalStack(new Int8ObjectData((byte)1));
                }
                catch (FormatException)
                {
                    env.PushEvalStack(new Int8ObjectData((byte)0));
                }
                catch (OverflowException)
                {
                    env.PushEvalStack(new Int8ObjectData((byte)0));
                }
            }
            else
            {
                env.PushEvalStack(new Int8ObjectData((byte)0));
            }
            // Update the referenced variable in memory.
            env.SetValueAtPointer(pArg, new Int16ObjectData(retVal));
        }

        // Parse.ToInt(string,out int)
        [CustomInstructionInterpretation("Parse.ToInt(string,out int)")]
        public static void ParseToInt(InterpretationEnvironment env)
        {
            ObjectData o1 = env.GetArgument(0);
            PointerData pArg = (PointerData)env.GetArgument(1);

            // Integer text may have an optional sign and surrounding white space, but no group
            // separators or decimal point, so "1,000" and "12.0" both fail.
            int retVal = 0;
            if (o1 is ClassObjectData)
            {
                ClassObjectData str = (ClassObjectData)env.GetArgument(0);
                string s = ((StringObjectData)str.Fields[0]).Value;
                try
                {
                    // Both FormatException and OverflowException produce a 0 flag. The out int
                    // then keeps its default of 0, so for example "2147483648" yields 0.
                    retVal = System.Convert.ToInt32(s, CultureInfo.InvariantCulture);
                    env.PushEvalStack(new Int8ObjectData((byte)1));
                }
                catch (FormatException)
                {
                    env.PushEvalStack(new Int8ObjectData((byte)0));
                }
                catch (OverflowException)
                {
                    env.PushEvalStack(new Int8ObjectData((byte)0));
                }
            }
            else
            {
                env.PushEvalStack(new Int8ObjectData((byte)0));
            }
            // Update the referenced variable in memory.
            env.SetValueAtPointer(pArg, new Int32ObjectData(retVal));
        }

        // Parse.ToLong(string,out long)
        [CustomInstructionInterpretation("Parse.ToLong(string,out long)")]
        public static void ParseToLong(InterpretationEnvironment env)
        {
            ObjectData o1 = env.GetArgument(0);
            PointerData pArg = (PointerData)env.GetArgument(1);

            // The rules are the same as for int, with the 64-bit range. "9223372036854775808"
            // overflows and fails.
            long retVal = 0L;
            if (o1 is ClassObjectData)
            {
                ClassObjectData str = (ClassObjectData)env.GetArgument(0);
                string s = ((StringObjectData)str.Fields[0]).Value;
                try
                {
                    retVal = System.Convert.ToInt64(s, CultureInfo.InvariantCulture);
                    env.PushEvalStack(new Int8ObjectData((byte)1));
                }
                catch (FormatException)
                {
                    env.PushEvalStack(new Int8ObjectData((byte)0));
                }
                catch (OverflowException)
                {
                    env.PushEvalStack(new Int8ObjectData((byte)0));
                }
            }
            else
            {
                env.PushEvalStack(new Int8ObjectData((byte)0));
            }
            // Update the referenced variable in memory.
            env.SetValueAtPointer(pArg, new Int64ObjectData(retVal));
        }

        // Parse.ToFloat(string,out float)
        [CustomInstructionInterpretation("Parse.ToFloat(string,out float)")]
        public static void ParseToFloat(InterpretationEnvironment env)
        {
            ObjectData o1 = env.GetArgument(0);
            PointerData pArg = (PointerData)env.GetArgument(1);

            // Float text may use an exponent. Under the invariant culture '.' is the decimal point
            // and ',' a group separator, so "1,5" parses as 15 rather than 1.5.
            float retVal = 0f;
            if (o1 is ClassObjectData)
            {
                ClassObjectData str = (ClassObjectData)env.GetArgument(0);
                string s = ((StringObjectData)str.Fields[0]).Value;
                try
                {
                    retVal = System.Convert.ToSingle(s, CultureInfo.InvariantCulture);
                    env.PushEvalStack(new Int8ObjectData((byte)1));
                }
                catch (FormatException)
                {
                    env.PushEvalStack(new Int8ObjectData((byte)0));
                }
                catch (OverflowException)
                {
                    env.PushEvalStack(new Int8ObjectData((byte)0));
                }
            }
            else
            {
                env.PushEvalStack(new Int8ObjectData((byte)0));
            }
            // Update the referenced variable in memory.
            env.SetValueAtPointer(pArg, new Float32ObjectData(retVal));
        }

        // Parse.ToDouble(string,out double)
        [CustomInstructionInterpretation("Parse.ToDouble(string,out double)")]
        public static void ParseToDouble(InterpretationEnvironment env)
        {
            ObjectData o1 = env.GetArgument(0);
            PointerData pArg = (PointerData)env.GetArgument(1);

            // The text rules are the same as for float, with double's range. For example, "1e3"
            // gives 1000.
            double retVal = 0d;
            if (o1 is ClassObjectData)
            {
                ClassObjectData str = (ClassObjectData)env.GetArgument(0);
                string s = ((StringObjectData)str.Fields[0]).Value;
                try
                {
                    retVal = System.Convert.ToDouble(s, CultureInfo.InvariantCulture);
                    env.PushEvalStack(new Int8ObjectData((byte)1));
                }
                catch (FormatException)
                {
                    env.PushEvalStack(new Int8ObjectData((byte)0));
                }
                catch (OverflowException)
                {
                    env.PushEvalStack(new Int8ObjectData((byte)0));
                }
            }
            else
            {
                env.PushEvalStack(new Int8ObjectData((byte)0));
            }
            // Update the referenced variable in memory.
            env.SetValueAtPointer(pArg, new Float64ObjectData(retVal));
        }

        // Parse.ToDecimal(string,out decimal)
        [CustomInstructionInterpretation("Parse.ToDecimal(string,out decimal)")]
        public static void ParseToDecimal(InterpretationEnvironment env)
        {
            ObjectData o1 = env.GetArgument(0);
            PointerData pArg = (PointerData)env.GetArgument(1);

            // Decimal text allows a sign, a '.' decimal point and ',' group separators but no
            // exponent, so "1e3" fails while "1,000.5" gives 1000.5.
            decimal retVal = new decimal(0);
            if (o1 is ClassObjectData)
            {
                ClassObjectData str = (ClassObjectData)env.GetArgument(0);
                string s = ((StringObjectData)str.Fields[0]).Value;
                try
                {
                    retVal = System.Convert.ToDecimal(s, CultureInfo.InvariantCulture);
                    env.PushEvalStack(new Int8ObjectData((byte)1));
                }
                catch (FormatException)
                {
                    env.PushEvalStack(new Int8ObjectData((byte)0));
                }
                catch (OverflowException)
                {
                    env.PushEvalStack(new Int8ObjectData((byte)0));
                }
            }
            else
            {
                env.PushEvalStack(new Int8ObjectData((byte)0));
            }
            // Update the referenced variable in memory.
            env.SetValueAtPointer(pArg, new DecimalObjectData(retVal));
        }

        #endregion

        #region Math

        // Math.Round(decimal)
        [CustomInstructionInterpretation("Math.Round(decimal)")]
        public static void MathRound1(InterpretationEnvironment env)
        {
            decimal d = ((DecimalObjectData)env.GetArgument(0)).Value;
            // Math.Round rounds halves to even by default, so 2.5 becomes 2 and 3.5 becomes 4.
            d = System.Math.Round(d);
            // The result stays a decimal. For example, -2.5 rounds to -2.
            env.PushEvalStack(new DecimalObjectData(d));
        }

        // Math.Round(decimal,int)
        [CustomInstructionInterpretation("Math.Round(decimal,int)")]
        public static void MathRound2(InterpretationEnvironment env)
        {
            decimal d = ((DecimalObjectData)env.GetArgument(0)).Value;
            // Example: with 2 digits, 2.345 becomes 2.34 and 2.355 becomes 2.36, because an exact
            // half goes to the even neighbour.
            int val = ((Int32ObjectData)env.GetArgument(1)).Value;
            // For decimal the digit count must be within 0..28; otherwise Math.Round throws
            // ArgumentOutOfRangeException.
            d = System.Math.Round(d, val);
            env.PushEvalStack(new DecimalObjectData(d));
        }

        // Math.Round(double)
        [CustomInstructionInterpretation("Math.Round(double)")]
        public static void MathRound3(InterpretationEnvironment env)
        {
            double d = ((Float64ObjectData)env.GetArgument(0)).Value;
            // Halves go to the even integer here too, so 0.5 gives 0 and 1.5 gives 2.
            d = System.Math.Round(d);
            env.PushEvalStack(new Float64ObjectData(d));
        }

        // Math.Round(double,int)
        [CustomInstructionInterpretation("Math.Round(double,int)")]
        public static void MathRound4(InterpretationEnvironment env)
        {
            double d = ((Float64ObjectData)env.GetArgument(0)).Value;
            int val = ((Int32ObjectData)env.GetArgument(1)).Value;
            // For double the digit count must be within 0..15; otherwise Math.Round throws
            // ArgumentOutOfRangeException.
            d = System.Math.Round(d, val);
            env.PushEvalStack(new Float64ObjectData(d));
        }

        // Math.Acos(double)
        [CustomInstructionInterpretation("Math.Acos(double)")]
        public static void MathAcos(InterpretationEnvironment env)
        {
            double d = ((Float64ObjectData)env.GetArgument(0)).Value;
            // Input outside -1..1 gives NaN. Results are radians in 0..π.
            d = System.Math.Acos(d);
            env.PushEvalStack(new Float64ObjectData(d));
        }

        // Math.Asin(double)
        [CustomInstructionInterpretation("Math.Asin(double)")]
        public static void MathAsin(InterpretationEnvironment env)
        {
            double d = ((Float64ObjectData)env.GetArgument(0)).Value;
            // Input outside -1..1 gives NaN. Results are radians in -π/2..π/2.
            d = System.Math.Asin(d);
            env.PushEvalStack(new Float64ObjectData(d));
        }

        // Math.Atan(double)
        [CustomInstructionInterpretation("Math.Atan(double)")]
        public static void MathAtan(InterpretationEnvironment env)
        {
            double d = ((Float64ObjectData)env.GetArgument(0)).Value;
            // Any finite input maps to radians in -π/2..π/2, and the infinities give the
            // endpoints.
            d = System.Math.Atan(d);
            env.PushEvalStack(new Float64ObjectData(d));
        }

        // Math.Cos(double)
        [CustomInstructionInterpretation("Math.Cos(double)")]
        public static void MathCos(InterpretationEnvironment env)
        {
            double d = ((Float64ObjectData)env.GetArgument(0)).Value;
            // The angle is in radians, so Cos(0) is 1.
            d = System.Math.Cos(d);
            env.PushEvalStack(new Float64ObjectData(d));
        }

        // Math.Cosh(double)
        [CustomInstructionInterpretation("Math.Cosh(double)")]
        public static void MathCosh(InterpretationEnvironment env)
        {
            double d = ((Float64ObjectData)env.GetArgument(0)).Value;
            // Large magnitudes of either sign overflow to PositiveInfinity.
            d = System.Math.Cosh(d);
            env.PushEvalStack(new Float64ObjectData(d));
        }

        // Math.Sin(double)
        [CustomInstructionInterpretation("Math.Sin(double)")]
        public static void MathSin(InterpretationEnvironment env)
        {
            double d = ((Float64ObjectData)env.GetArgument(0)).Value;
            // The angle is in radians, so Sin(0) is 0.
            d = System.Math.Sin(d);
            env.PushEvalStack(new Float64ObjectData(d));
        }

        // Math.Sinh(double)
        [CustomInstructionInterpretation("Math.Sinh(double)")]
        public static void MathSinh(InterpretationEnvironment env)
        {
            double d = ((Float64ObjectData)env.GetArgument(0)).Value;
            // Large magnitudes overflow to an infinity with the same sign as the input.
            d = System.Math.Sinh(d);
            env.PushEvalStack(new Float64ObjectData(d));
        }

        // Math.Tan(double)
        [CustomInstructionInterpretation("Math.Tan(double)")]
        public static void MathTan(InterpretationEnvironment env)
        {
            double d = ((Float64ObjectData)env.GetArgument(0)).Value;
            // The angle is in radians. Near odd multiples of π/2 the result grows very large, but
            // it stays finite because π/2 is not exactly representable.
            d = System.Math.Tan(d);
            env.PushEvalStack(new Float64ObjectData(d));
        }

        // Math.Tanh(double)
        [CustomInstructionInterpretation("Math.Tanh(double)")]
        public static void MathTanh(InterpretationEnvironment env)
        {
            double d = ((Float64ObjectData)env.GetArgument(0)).Value;
            // Results lie within -1..1 and approach the bounds for large inputs.
            d = System.Math.Tanh(d);
            env.PushEvalStack(new Float64ObjectData(d));
        }

        // Math.Ceiling(double)
        [CustomInstructionInterpretation("Math.Ceiling(double)")]
        public static void MathCeiling(InterpretationEnvironment env)
        {
            double d = ((Float64ObjectData)env.GetArgument(0)).Value;
            // Rounds toward positive infinity: 1.2 gives 2 and -1.5 gives -1.
            d = System.Math.Ceiling(d);
            env.PushEvalStack(new Float64ObjectData(d));
        }

        // Math.Floor(double)
        [CustomInstructionInterpretation("Math.Floor(double)")]
        public static void MathFloor(InterpretationEnvironment env)
        {
            double d = ((Float64ObjectData)env.GetArgument(0)).Value;
            // Rounds toward negative infinity: 1.8 gives 1 and -1.5 gives -2.
            d = System.Math.Floor(d);
            env.PushEvalStack(new Float64ObjectData(d));
        }

        // Math.Exp(double)
        [CustomInstructionInterpretation("Math.Exp(double)")]
        public static void MathExp(InterpretationEnvironment env)
        {
            double d = ((Float64ObjectData)env.GetArgument(0)).Value;
            // Example: Exp(0) is 1. Large inputs overflow to PositiveInfinity, and very negative
            // ones underflow to 0.
            d = System.Math.Exp(d);
            env.PushEvalStack(new Float64ObjectData(d));
        }

        // Math.Sqrt(double)
        [CustomInstructionInterpretation("Math.Sqrt(double)")]
        public static void MathSqrt(InterpretationEnvironment env)
        {
            double d = ((Float64ObjectData)env.GetArgument(0)).Value;
            // Negative input yields NaN and no error is raised. The other math methods likewise
            // pass NaN and infinities through.
            d = System.Math.Sqrt(d);
            env.PushEvalStack(new Float64ObjectData(d));
        }

        // Math.Log(double)
        [CustomInstructionInterpretation("Math.Log(double)")]
        public static void MathLog(InterpretationEnvironment env)
        {
            // This is the natural logarithm, so Log(1) is 0.
            double d = ((Float64ObjectData)env.GetArgument(0)).Value;
            // An input of 0 gives NegativeInfinity, and a negative input gives NaN.
            d = System.Math.Log(d);
            env.PushEvalStack(new Float64ObjectData(d));
        }

        // Math.Log10(double)
        [CustomInstructionInterpretation("Math.Log10(double)")]
        public static void MathLog10(InterpretationEnvironment env)
        {
            double d = ((Float64ObjectData)env.GetArgument(0)).Value;
            // Example: Log10(1000) is 3. Zero gives NegativeInfinity and a negative input gives
            // NaN.
            d = System.Math.Log10(d);
            env.PushEvalStack(new Float64ObjectData(d));
        }

        // Math.Pow(double,double)
        [CustomInstructionInterpretation("Math.Pow(double,double)")]
        public static void MathPow(InterpretationEnvironment env)
        {
            double d = ((Float64ObjectData)env.GetArgument(0)).Value;
            double exp = ((Float64ObjectData)env.GetArgument(1)).Value;
            // Example: Pow(2, 10) is 1024. A negative base with a fractional exponent gives NaN.
            d = System.Math.Pow(d, exp);
            env.PushEvalStack(new Float64ObjectData(d));
        }

        // Math.Log(double,double)
        [CustomInstructionInterpretation("Math.Log(double,double)")]
        public static void MathLog1(InterpretationEnvironment env)
        {
            double d = ((Float64ObjectData)env.GetArgument(0)).Value;
            // A negative base or a base of 1 gives NaN rather than raising an error.
            double newBase = ((Float64ObjectData)env.GetArgument(1)).Value;
            // Computes the logarithm of d in the base newBase. For example, Log(8, 2) is 3.
            d = System.Math.Log(d, newBase);
            env.PushEvalStack(new Float64ObjectData(d));
        }

        // Math.IEEERemainder(double,double)
        [CustomInstructionInterpretation("Math.IEEERemainder(double,double)")]
        public static void MathIEEERemainder(InterpretationEnvironment env)
        {
            double d = ((Float64ObjectData)env.GetArgument(0)).Value;
            double divisor = ((Float64ObjectData)env.GetArgument(1)).Value;
            // The quotient is rounded to the nearest integer, not truncated. For example,
            // IEEERemainder(11, 3) is 11 - 3*4 = -1, whereas 11 % 3 gives 2.
            d = System.Math.IEEERemainder(d, divisor);
            // A divisor of 0 gives NaN.
            env.PushEvalStack(new Float64ObjectData(d));
        }

        #endregion
    }
}
