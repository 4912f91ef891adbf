// Stand-in for the settings of SharpSerializer's binary mode (PLAN D5), written from the program's
// calls only: FileManager.InitializeBinarySerializer (ExtensionsAndFileManager.cs) builds them with the
// Burst mode and sets the two string hooks; MenuElementTypes.cs names SerializationMode in an alias.

using System;

namespace Polenter.Serialization
{
    /// <summary>Layout of the binary output. The program asks for Burst, the one layout SharpSerializer.cs writes.</summary>
    public enum BinarySerializationMode
    {
        Burst
    }

    /// <summary>Named by the alias in MenuElementTypes.cs, which uses none of its members.</summary>
    public enum SerializationMode
    {
    }

    /// <summary>Settings handed to a SharpSerializer that writes and reads binary data.</summary>
    public class SharpSerializerBinarySettings
    {
        /// <summary>Makes the settings with no string hooks set; it throws nothing (the program calls it from a static initializer).</summary>
        public SharpSerializerBinarySettings(BinarySerializationMode mode)
        {
            AdvancedSettings = new BinaryAdvancedSettings();
        }

        public BinaryAdvancedSettings AdvancedSettings { get; }
    }

    /// <summary>The string hooks of the binary settings.</summary>
    public class BinaryAdvancedSettings
    {
        /// <summary>Applied to every string written, when set.</summary>
        public Func<string, string> StringEncryptionFunction { get; set; }

        /// <summary>Applied to every string read, when set; it must undo StringEncryptionFunction.</summary>
        public Func<string, string> StringDecryptionFunction { get; set; }
    }
}
