using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace MiniCSharpInterpreter
{
    /// <summary>
    /// Base library of predefined types, stored as a serialized TypeDeclarationNode array that is
    /// read once when first needed.
    /// </summary>
    public abstract class MiniCSharpLibrary
    {
        private bool opened;
        private TypeDeclarationNode[] types;

        public abstract Stream GetSerializedContentStream();

        internal TypeDeclarationNode[] Types
        {
            get
            {
                if (!opened)
                {
                    Open();
                }
                return types;
            }
        }

        public void Open()
        {
            if (opened) return;

            Stream theStream = GetSerializedContentStream();

            // The stream must be seekable, since it is rewound before deserializing.
            theStream.Position = 0;
            BinaryFormatter formatter = new BinaryFormatter();

            types = (TypeDeclarationNode[]) formatter.Deserialize(theStream);

            opened = true;
        }
    }
}
