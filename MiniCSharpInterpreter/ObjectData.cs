/*
 * Runtime values the interpreter works with, each tagged with an ObjectDataType. Value types
 * expose their underlying CLR value. Reference types look up their type declaration by name in the
 * current compiler's type table when they are built, so a current compiler must exist at that
 * point. Pointer kinds give read and write access to a stack slot, a field slot or an array
 * element through GetValue and SetValue, which take the interpretation environment. Class objects,
 * arrays and boxed values compare by reference, while nulls are represented by one shared
 * instance.
 */
using System;

namespace MiniCSharpInterpreter
{
    [Serializable]
    public abstract class ObjectData
    {
        internal abstract ObjectDataType Type { get; }
    }

    [Serializable]
    public abstract class HelpObjectData : ObjectData
    {
    }

    [Serializable]
    public abstract class ValueTypeObjectData : ObjectData
    {
        public abstract object ValueAsObject { get; }
        public override string ToString()
        {
            // For example, if ValueAsObject is the int 5, the result is "(System.Int32)5".
            return "(" + (ValueAsObject.GetType()).ToString() + ")" + ValueAsObject.ToString();
        }
    }

    [Serializable]
    public abstract class ReferenceTypeObjectData : ObjectData
    {
        TypeDeclarationNode type;
        public ReferenceTypeObjectData(string typeName)
        {
            // The name is resolved once here, so the type must already be in the table when the
            // object is created.
            this.type = MiniCSharpCompiler.CurrentCompiler.TypeTable.GetType(typeName);
        }
        internal TypeDeclarationNode TypeDeclaration
        {
            get { return type; }
        }
        public string TypeDeclarationName
        {
            get { return type.Name; }
        }

    }

    [Serializable]
    public abstract class PointerData : HelpObjectData
    {
        public abstract ObjectData GetValue(InterpretationEnvironment interpretationEnvironment);
        public abstract void SetValue(InterpretationEnvironment interpretationEnvironment, ObjectData data);
    }

    [Serializable]
    class StackPointerData : PointerData
    {
        int pointer;
        public StackPointerData(int p)
        {
            pointer = p;
        }
        public int Pointer
        {
            get { return pointer; }
        }
        internal override ObjectDataType Type
        {
            get { return ObjectDataType.StackPointer; }
        }
        public override ObjectData GetValue(InterpretationEnvironment env)
        {
            // The value is read through the environment on every call, so the pointer sees later
            // changes to that activation-stack slot.
            return (ObjectData)(env.GetItemAtActivationStack(Pointer));
        }
        public override void SetValue(InterpretationEnvironment env, ObjectData data)
        {
            env.SetItemAtActivationStack(Pointer, data);
        }
    }

    [Serializable]
    class FieldPointerData : PointerData
    {
        /// <summary>
        /// This holds a reference to the owning object's field array, so SetValue writes straight
        /// into that object.
        /// </summary>
        ObjectData[] fields;
        int pointer;
        public FieldPointerData(ObjectData[] fields, int p)
        {
            pointer = p;
            this.fields = fields;
        }
        public int Pointer
        {
            get { return pointer; }
        }
        public ObjectData[] Fields
        {
            get { return fields; }
        }


        internal override ObjectDataType Type
        {
            get { return ObjectDataType.FieldPointer; }
        }
        public override ObjectData GetValue(InterpretationEnvironment interpretationEnvironment)
        {
            return Fields[Pointer];
        }

        public override void SetValue(InterpretationEnvironment interpretationEnvironment, ObjectData data)
        {
            Fields[Pointer] = data;
        }
    }

    [Serializable]
    class ElementPointerData : PointerData
    {
        ArrayObjectData array;
        int pointer;
        /// <summary>
        /// The constructor flattens the indices in row-major order, walking from the last dimension
        /// to the first. For dimensions 3x4 and indices [2,1]: i=1 adds 1*1, giving pointer=1 and
        /// count=4; i=0 adds 4*2, giving pointer=9. The pointer field starts at 0 because it is
        /// never assigned before the loop.
        /// </summary>
        public ElementPointerData(ArrayObjectData obj, int[] indices)
        {
            array = obj;
            int rank = obj.Elements.Rank;
            int count = 1;
            for (int i = rank - 1; i >= 0; i--)
            {
                pointer += count * indices[i];
                count *= obj.Elements.GetLength(i);
            }
        }

        public ElementPointerData(ArrayObjectData obj, int p)
        {
            this.pointer = p;
            this.array = obj;
        }

        public int Pointer
        {
            get { return pointer; }
        }
        public ArrayObjectData Array
        {
            get { return array; }
        }

        /// <summary>
        /// This inverts the constructor's flattening. With dimensions 3x4 and pointer 9, count
        /// starts at 12. For i=0, count becomes 4, the index is 9/4=2 and p becomes 1. For i=1,
        /// count becomes 1 and the index is 1, giving [2,1].
        /// </summary>
        public int[] GetIndices()
        {
            System.Array elems = Array.Elements;
            int rank = elems.Rank;
            int[] indices = new int[rank];
            int count = 1;
            int p = Pointer;
            for (int i = 0; i < rank; i++)
            {
                count *= elems.GetLength(i);
            }
            for (int i = 0; i < rank; i++)
            {
                count /= elems.GetLength(i);
                indices[i] = p / count;
                p -= indices[i] * count;
            }
            return indices;
        }
        internal override ObjectDataType Type
        {
            get { return ObjectDataType.ElementPointer; }
        }

        public override ObjectData GetValue(InterpretationEnvironment interpretationEnvironment)
        {
            // The indices are recomputed from the flat pointer on each access.
            return (ObjectData)(Array.Elements.GetValue(GetIndices()));
        }

        public override void SetValue(InterpretationEnvironment interpretationEnvironment, ObjectData data)
        {
            Array.Elements.SetValue(data, GetIndices());
        }
    }

    /// <summary>
    /// A single shared instance is reachable through NullObject because the constructor is private.
    /// Its Type reports Class.
    /// </summary>
    [Serializable]
    public class NullObjectData : ObjectData
    {
        private NullObjectData()
        {
        }

        internal override ObjectDataType Type
        {
            get
            {
                return ObjectDataType.Class;
            }
        }

        public static readonly NullObjectData NullObject = new NullObjectData();

        public override bool Equals(object obj)
        {
            // Every NullObjectData counts as equal to every other.
            return (obj is NullObjectData);
        }
        public override int GetHashCode()
        {
            return 1;
        }

        public override string ToString()
        {
            return "Null";
        }

    }

    [Serializable]
    public class ClassObjectData : ReferenceTypeObjectData
    {
        public readonly ObjectData[] Fields;

        /// <summary>
        /// Array and value types are rejected here. The built-in "string" type gets a single field
        /// slot with no default filled in. Any other class gets InstanceFieldsCount slots, and each
        /// instance field is set to its type's default at the field's Index.
        /// </summary>
        public ClassObjectData(string typeName):base(typeName)
        {
            if (this.TypeDeclaration.IsArray)
            {
                throw new BadlyAssembledException("Cannot create class object data for array type");
            }
            if (this.TypeDeclaration.IsValueType)
            {
                throw new BadlyAssembledException("Cannot create class object data for value type");
            }
            if (this.TypeDeclaration.Name == "string")
            {
                Fields = new ObjectData[1];
            }
            else
            {
                ClassDeclarationNode cl = (ClassDeclarationNode)TypeDeclaration;
                this.Fields = new ObjectData[cl.InstanceFieldsCount];
                foreach (FieldDeclarationNode fld in cl.GetAllInstanceFields())
                {
                    this.Fields[fld.Index] = DefaultValue.GetDefaultValue(fld.Type.TypeDeclaration);
                }
            }
        }

        internal override ObjectDataType Type
        {
            get { return ObjectDataType.Class; }
        }

        public override bool Equals(object obj)
        {
            // Operator == is not overloaded here, so this is reference identity, which matches the
            // base GetHashCode.
            return (this == obj);
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    [Serializable]
    public class ArrayObjectData : ReferenceTypeObjectData
    {
        public readonly System.Array Elements;

        /// <summary>
        /// The element default is computed once, and that same object reference is stored into
        /// every element.
        /// </summary>
        public ArrayObjectData(string name, params int[] dimensions):base(name)
        {
            ArrayDeclarationNode adn = (ArrayDeclarationNode) TypeDeclaration;
            Elements = System.Array.CreateInstance(typeof(ObjectData), dimensions);
            ObjectData def = DefaultValue.GetDefaultValue(adn.ElementType.TypeDeclaration);

            int[] indices = new int[Elements.Rank];
            SetDefaultsValues(def,Elements,0,indices);
        }

        /// <summary>
        /// This recurses one dimension at a time and reuses a single indices array as the cursor.
        /// Once dim equals the rank, it stores the value at the current position. For dimensions
        /// [2,3] it visits 6 positions. If any dimension has length 0, nothing is stored.
        /// </summary>
        private void SetDefaultsValues(ObjectData val, System.Array elements, int dim, int[] indices)
        {
            if (dim == indices.Length)
            {
                elements.SetValue(val, indices);
            }
            else
            {
                for (int i = 0; i < elements.GetLength(dim); i++)
                {
                    indices[dim] = i;
                    SetDefaultsValues(val,elements,dim+1,indices);
                }
            }
        }


        internal override ObjectDataType Type
        {
            get { return ObjectDataType.Array; }
        }

        public override bool Equals(object obj)
        {
            return (this == obj);
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        internal TypeDeclarationNode ElementTypeDeclaration
        {
            get { return ((ArrayDeclarationNode)TypeDeclaration).ElementType.TypeDeclaration; }
        }

        public string ElementTypeDeclarationName
        {
            get { return ElementTypeDeclaration.Name; }
        }




    }

    public class BoxedObjectData: ReferenceTypeObjectData
    {
        public readonly ValueTypeObjectData InnerValue;

        public BoxedObjectData(string name, ValueTypeObjectData value):base(name)
        {
            
            // Only value types can be boxed; the wrapped value is kept as given.
            if (!this.TypeDeclaration.IsValueType)
            {
                throw new BadlyAssembledException("Cannot create class object data for type");
            }
            this.InnerValue = value;
        }

        internal override ObjectDataType Type
        {
            get { return ObjectDataType.Class; }
        }

        public override bool Equals(object obj)
        {
            return (this == obj);
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    [Serializable]
    public class StringObjectData: HelpObjectData
    {
        public string Value;

        public StringObjectData(string value)
        {
            this.Value = value;
        }
        internal override ObjectDataType Type
        {
            get { return ObjectDataType.String; }
        }
        public override string ToString()
        {
            // The value is wrapped in double quotes, so abc shows as "abc".
            return "\""+this.Value+"\"";
        }
    }

}
