/*
 * Holds the interpreter's runtime state: an evaluation stack of ObjectData values and an
 * activation stack where arguments and locals are addressed relative to BasePointer. It also keeps
 * per-class static field arrays and the standard streams. Static fields are created lazily on the
 * first GetStaticFields or InitStaticFields call, which also runs the static constructor to
 * completion by stepping instructions until the activation stack shrinks back. Type names are
 * resolved through the current compiler's type table.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Collections;

namespace MiniCSharpInterpreter
{
    public class InterpretationEnvironment
    {
        /// <summary>
        /// The top of the stack is the last list element.
        /// </summary>
        private List<ObjectData> evaluationStack;

        /// <summary>
        /// Typed as object; only the argument and local accessors cast items to ObjectData.
        /// </summary>
        private List<Object> activationStack;

        /// <summary>
        /// Keyed by type declaration node. Each value is an ObjectData array indexed by the static
        /// field's Index.
        /// </summary>
        private Hashtable StaticFieldAreas = new Hashtable();

        internal Hashtable StringObjects = new Hashtable();

        private TextWriter stdOutput;

        private TextReader stdInput;

        private TextWriter stdError;

        public InterpretationEnvironment()
        {
            evaluationStack = new List<ObjectData>();
            activationStack = new List<object>();
        }


        public TextWriter StdOutput
        {
            get { return stdOutput;  }
            set { stdOutput = value;  }

 
        }

        public TextReader StdInput
        {
            get { return stdInput; }
            set { stdInput = value; }

 
        }

        public TextWriter StdError
        {
            get { return stdError; }
            set { stdError = value; }


        }

        public ObjectData PopEvalStack()
        {
            // Popping an empty stack reads index -1, which throws from the List indexer.
            ObjectData res = evaluationStack[evaluationStack.Count - 1];
            evaluationStack.RemoveAt(evaluationStack.Count - 1);
            return res;
        }

        public void PushEvalStack(ObjectData data) { evaluationStack.Add(data); }

        internal int InstructionPointer;
        internal int BasePointer;
        internal FunctionMemberNode ActualFunctionMember;


        /// <summary>
        /// Arguments lie below BasePointer and locals at or above it. For example, with BasePointer
        /// 10, argument 0 is item 9, argument 1 is item 8, and local 0 is item 10.
        /// </summary>
        public ObjectData GetArgument(int index) { return (ObjectData)activationStack[BasePointer - 1 - index]; }

        public void SetArgument(ObjectData arg, int index) { activationStack[BasePointer - index - 1] = arg; }

        public ObjectData GetLocal(int index) { return (ObjectData)activationStack[BasePointer + index]; }

        public void SetLocal(ObjectData data, int index) { activationStack[BasePointer + index] = data; }

        public object GetItemAtActivationStack(int index) { return activationStack[index]; }

        public void SetItemAtActivationStack(int index, object data) { activationStack[index] = data; }

        public object PopActivationStack()
        {
            object res = activationStack[activationStack.Count - 1];
            activationStack.RemoveAt(activationStack.Count - 1);
            return res;
        }

        public ObjectData GetValueAtPointer(PointerData pd) { return pd.GetValue(this); }


        public void SetValueAtPointer(PointerData pd, ObjectData data) { pd.SetValue(this, data); }

        public void PushActivationStack(Object data) { activationStack.Add(data); }

        public void CleanActivationStack(int cleanCount)
        {
            // Removes the topmost cleanCount items. Asking for more items than the stack holds
            // throws.
            activationStack.RemoveRange(activationStack.Count - cleanCount, cleanCount);
        }

        public int ActivationStackCount { get { return activationStack.Count; } }

        public void InitStaticFields(string typeName)
        {
            TypeDeclarationNode typeNode = MiniCSharpCompiler.CurrentCompiler.TypeTable.GetType(typeName);
            // A type that is not a class is never added to the table, so it passes this check and
            // returns early on every call.
            if (!StaticFieldAreas.Contains(typeNode))
            {
                if (!(typeNode is ClassDeclarationNode))
                    return;
                
                ClassDeclarationNode classNode = (ClassDeclarationNode)typeNode;

                ObjectData[] datas = new ObjectData[classNode.StaticFieldsCount];

                // The area is registered before the static constructor runs, so a request for the
                // same type during the constructor finds it and does not start the constructor
                // again.
                StaticFieldAreas.Add(typeNode, datas);

                if (classNode.StaticFieldsCount > 0 || classNode.GetStaticConstructor() != null)
                {
                    foreach (FieldDeclarationNode field in classNode.Fields)
                    {
                        if (field.OtherModifiers.Contains(TypeMemberModifier.Static))
                        {
                            // Each static field first gets its type's default value. The static
                            // constructor, which emits the static field initializers, then
                            // overwrites those that have one.
                            datas[field.Index] = DefaultValue.GetDefaultValue(field.Type.TypeDeclaration);
                        }
                    }
                    ConstructorDeclarationNode staticConstructor = classNode.GetStaticConstructor();
                    if (staticConstructor != null)
                    {
                        // The depth recorded here lets the loop below run the constructor's
                        // instructions, and any calls they make, until its frame has been removed.
                        int stackCountBeforeCall = this.ActivationStackCount;
                        new InstructionWithFunctionMember(InstructionCode.Call, staticConstructor).Interpret(this);
                        while (this.ActivationStackCount > stackCountBeforeCall) ActualFunctionMember.Instructions[InstructionPointer].Interpret(this);
                        InstructionPointer--;
                    }
                }
            }
        }


        public ObjectData[] GetStaticFields(string typeName)
        {
            TypeDeclarationNode typeNode = MiniCSharpCompiler.CurrentCompiler.TypeTable.GetType(typeName);
            InitStaticFields(typeName);
            // For a type that is not a class, no area was added, and the Hashtable indexer returns
            // null for the missing key.
            return (ObjectData[])StaticFieldAreas[typeNode];
        }


        public string GetEnumName(string typeName, int value)
        {
            EnumDeclarationNode enumNode = MiniCSharpCompiler.CurrentCompiler.TypeTable.GetType(typeName) as EnumDeclarationNode;
            // The first member with a matching value wins. A non-enum type or an unmatched value
            // falls back to the number as text, for example 3 becomes "3".
            if (enumNode != null)
                foreach (EnumMemberNode member in enumNode.MemberDeclarations)
                    if (member.GetConstantValue().Value == value)
                        return member.Name;
            return value.ToString();
        }


        public bool DerivesFrom(string what, string from)
        {
            TypeDeclarationNode whatType = MiniCSharpCompiler.CurrentCompiler.TypeTable.GetType(what);
            TypeDeclarationNode fromType = MiniCSharpCompiler.CurrentCompiler.TypeTable.GetType(from);
            // The check includes equality, so a type name compared with itself yields true.
            return whatType.DerivesFromOrEqualsTo(fromType);
        }
    }
}
