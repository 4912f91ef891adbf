// Small stand-in for SharpSerializer's binary ("burst") mode as FenviDex calls it (PLAN D5), written
// from the program's calls only: FileManager (ExtensionsAndFileManager.cs) saves component packages with
// Serialize(object, Stream) and reads them back with Deserialize(path) or Deserialize(Stream). The
// payload is a PAKFormat holding a ComponentInformation, a menu or game-state manager and the
// XmlDictionary of ComponentData (file bytes and their Type).
//
// The format is this library's own; it reads exactly what it writes:
//   value   := typeRef body                 typeRef 0 is null and has no body
//   typeRef := int, 1 + index in the table of types met so far; a new index is followed by the
//              type's assembly-qualified name and, for a plain object or struct, its member names
//   body    := string, primitive, enum (underlying value), decimal, DateTime (ToBinary), Guid (16 bytes)
//            | System.Type: its assembly-qualified name
//            | byte[]: length, bytes | other array: length, values
//            | dictionary: count, key and value pairs | list or other ICollection<T>: count, values
//            | plain object or struct: one value per member named in its type entry
// Members are the public instance properties with a public getter and setter and no [XmlIgnore];
// the public fields of the saved classes are all [XmlIgnore]. Every string, names included, passes
// the settings' string hooks. Nothing is written twice by reference: the program deep-copies each
// graph through XML before saving it, so the graphs hold no shared objects and no cycles. Types are
// found among the loaded assemblies by simple name, so the program's own types in RTST.exe resolve.

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Serialization;

namespace Polenter.Serialization
{
    /// <summary>Writes an object graph to a binary stream and reads it back.</summary>
    public class SharpSerializer
    {
        readonly BinaryAdvancedSettings m_settings;

        public SharpSerializer(SharpSerializerBinarySettings settings)
        {
            m_settings = settings.AdvancedSettings;
        }

        /// <summary>Writes obj at the stream's position and leaves the position at the end of what was written.</summary>
        public void Serialize(object obj, Stream stream)
        {
            using (BinaryWriter writer = new BinaryWriter(stream, Encoding.UTF8, true))
            {
                new Writer(writer, m_settings.StringEncryptionFunction).WriteValue(obj);
            }
        }

        public object Deserialize(string filePath)
        {
            using (FileStream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                return Deserialize(stream);
            }
        }

        public object Deserialize(Stream stream)
        {
            using (BinaryReader reader = new BinaryReader(stream, Encoding.UTF8, true))
            {
                return new Reader(reader, m_settings.StringDecryptionFunction).ReadValue();
            }
        }

        enum Kind { Simple, Guid, Type, Array, Dictionary, Collection, Object }

        static Kind KindOf(Type type)
        {
            if (Type.GetTypeCode(type) != TypeCode.Object)
                return Kind.Simple; // string, primitives, enums, decimal, DateTime
            if (type == typeof(Guid))
                return Kind.Guid;
            if (typeof(Type).IsAssignableFrom(type))
                return Kind.Type;
            if (type.IsArray)
                return Kind.Array;
            if (typeof(IDictionary).IsAssignableFrom(type))
                return Kind.Dictionary;
            if (typeof(IList).IsAssignableFrom(type) || CollectionAdd(type) != null)
                return Kind.Collection;
            return Kind.Object;
        }

        static MethodInfo CollectionAdd(Type type)
        {
            Type collection = type.GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(ICollection<>));
            return collection == null ? null : collection.GetMethod("Add");
        }

        /// <summary>
        /// The saved members of a plain type. GetProperties lists a type's own declarations before its
        /// bases', so the first of each name is the most derived one (an override's [XmlIgnore] counts).
        /// </summary>
        static PropertyInfo[] MembersOf(Type type)
        {
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.GetIndexParameters().Length == 0 && p.GetGetMethod() != null && p.GetSetMethod() != null)
                .GroupBy(p => p.Name).Select(g => g.First())
                .Where(p => !Attribute.IsDefined(p, typeof(XmlIgnoreAttribute)))
                .ToArray();
        }

        static Type FindType(string name)
        {
            return Type.GetType(name, FindAssembly,
                (assembly, typeName, ignoreCase) => assembly != null ? assembly.GetType(typeName, false, ignoreCase) : Type.GetType(typeName, false, ignoreCase),
                true);
        }

        static Assembly FindAssembly(AssemblyName name)
        {
            // Any version: a package saved by another build of the program still reads.
            return AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == name.Name) ?? Assembly.Load(name);
        }

        class Writer
        {
            readonly BinaryWriter m_out;
            readonly Func<string, string> m_encrypt;
            readonly Dictionary<Type, int> m_types = new Dictionary<Type, int>();
            readonly Dictionary<Type, PropertyInfo[]> m_members = new Dictionary<Type, PropertyInfo[]>();

            public Writer(BinaryWriter output, Func<string, string> encrypt)
            {
                m_out = output;
                m_encrypt = encrypt;
            }

            public void WriteValue(object value)
            {
                if (value == null)
                {
                    m_out.Write(0);
                    return;
                }
                Type type = value is Type ? typeof(Type) : value.GetType();
                WriteType(type);
                switch (KindOf(type))
                {
                    case Kind.Simple:
                        WriteSimple(Type.GetTypeCode(type), value);
                        break;
                    case Kind.Guid:
                        m_out.Write(((Guid)value).ToByteArray());
                        break;
                    case Kind.Type:
                        WriteString(((Type)value).AssemblyQualifiedName);
                        break;
                    case Kind.Array:
                        m_out.Write(((Array)value).Length);
                        if (value is byte[] bytes)
                            m_out.Write(bytes);
                        else
                            foreach (object item in (Array)value)
                                WriteValue(item);
                        break;
                    case Kind.Dictionary:
                        m_out.Write(((IDictionary)value).Count);
                        foreach (DictionaryEntry entry in (IDictionary)value)
                        {
                            WriteValue(entry.Key);
                            WriteValue(entry.Value);
                        }
                        break;
                    case Kind.Collection:
                        List<object> items = ((IEnumerable)value).Cast<object>().ToList();
                        m_out.Write(items.Count);
                        foreach (object item in items)
                            WriteValue(item);
                        break;
                    default:
                        foreach (PropertyInfo member in m_members[type])
                            WriteValue(member.GetValue(value, null));
                        break;
                }
            }

            void WriteType(Type type)
            {
                int index;
                if (m_types.TryGetValue(type, out index))
                {
                    m_out.Write(index + 1);
                    return;
                }
                index = m_types.Count;
                m_types.Add(type, index);
                m_out.Write(index + 1);
                WriteString(type.AssemblyQualifiedName);
                if (KindOf(type) == Kind.Object)
                {
                    PropertyInfo[] members = MembersOf(type);
                    m_members.Add(type, members);
                    m_out.Write(members.Length);
                    foreach (PropertyInfo member in members)
                        WriteString(member.Name);
                }
            }

            void WriteSimple(TypeCode code, object value)
            {
                IConvertible v = (IConvertible)value; // enums give their underlying value
                switch (code)
                {
                    case TypeCode.Boolean: m_out.Write(v.ToBoolean(null)); break;
                    case TypeCode.Char: m_out.Write((ushort)v.ToChar(null)); break;
                    case TypeCode.SByte: m_out.Write(v.ToSByte(null)); break;
                    case TypeCode.Byte: m_out.Write(v.ToByte(null)); break;
                    case TypeCode.Int16: m_out.Write(v.ToInt16(null)); break;
                    case TypeCode.UInt16: m_out.Write(v.ToUInt16(null)); break;
                    case TypeCode.Int32: m_out.Write(v.ToInt32(null)); break;
                    case TypeCode.UInt32: m_out.Write(v.ToUInt32(null)); break;
                    case TypeCode.Int64: m_out.Write(v.ToInt64(null)); break;
                    case TypeCode.UInt64: m_out.Write(v.ToUInt64(null)); break;
                    case TypeCode.Single: m_out.Write(v.ToSingle(null)); break;
                    case TypeCode.Double: m_out.Write(v.ToDouble(null)); break;
                    case TypeCode.Decimal: m_out.Write(v.ToDecimal(null)); break;
                    case TypeCode.DateTime: m_out.Write(v.ToDateTime(null).ToBinary()); break;
                    default: WriteString((string)value); break;
                }
            }

            void WriteString(string value)
            {
                m_out.Write(m_encrypt != null ? m_encrypt(value) : value);
            }
        }

        class Reader
        {
            readonly BinaryReader m_in;
            readonly Func<string, string> m_decrypt;
            readonly List<Type> m_types = new List<Type>();
            readonly List<PropertyInfo[]> m_members = new List<PropertyInfo[]>();

            public Reader(BinaryReader input, Func<string, string> decrypt)
            {
                m_in = input;
                m_decrypt = decrypt;
            }

            public object ReadValue()
            {
                int index = m_in.ReadInt32() - 1;
                if (index < 0)
                    return null;
                if (index == m_types.Count)
                    ReadType();
                Type type = m_types[index];
                switch (KindOf(type))
                {
                    case Kind.Simple:
                        return ReadSimple(type);
                    case Kind.Guid:
                        return new Guid(m_in.ReadBytes(16));
                    case Kind.Type:
                        return FindType(ReadString());
                    case Kind.Array:
                        int length = m_in.ReadInt32();
                        if (type == typeof(byte[]))
                            return m_in.ReadBytes(length);
                        Array array = Array.CreateInstance(type.GetElementType(), length);
                        for (int i = 0; i < length; i++)
                            array.SetValue(ReadValue(), i);
                        return array;
                    case Kind.Dictionary:
                        IDictionary dictionary = (IDictionary)Activator.CreateInstance(type, true);
                        for (int i = m_in.ReadInt32(); i > 0; i--)
                        {
                            object key = ReadValue();
                            dictionary.Add(key, ReadValue());
                        }
                        return dictionary;
                    case Kind.Collection:
                        object collection = Activator.CreateInstance(type, true);
                        MethodInfo add = collection is IList ? null : CollectionAdd(type);
                        for (int i = m_in.ReadInt32(); i > 0; i--)
                        {
                            object item = ReadValue();
                            if (add == null)
                                ((IList)collection).Add(item);
                            else
                                add.Invoke(collection, new object[] { item });
                        }
                        return collection;
                    default:
                        object obj = Activator.CreateInstance(type, true);
                        foreach (PropertyInfo member in m_members[index])
                        {
                            object value = ReadValue();
                            if (member != null) // a member the type no longer has
                                member.SetValue(obj, value, null);
                        }
                        return obj;
                }
            }

            void ReadType()
            {
                Type type = FindType(ReadString());
                PropertyInfo[] members = null;
                if (KindOf(type) == Kind.Object)
                {
                    Dictionary<string, PropertyInfo> byName = MembersOf(type).ToDictionary(p => p.Name);
                    members = new PropertyInfo[m_in.ReadInt32()];
                    for (int i = 0; i < members.Length; i++)
                        byName.TryGetValue(ReadString(), out members[i]);
                }
                m_types.Add(type);
                m_members.Add(members);
            }

            object ReadSimple(Type type)
            {
                object value;
                switch (Type.GetTypeCode(type))
                {
                    case TypeCode.Boolean: value = m_in.ReadBoolean(); break;
                    case TypeCode.Char: value = (char)m_in.ReadUInt16(); break;
                    case TypeCode.SByte: value = m_in.ReadSByte(); break;
                    case TypeCode.Byte: value = m_in.ReadByte(); break;
                    case TypeCode.Int16: value = m_in.ReadInt16(); break;
                    case TypeCode.UInt16: value = m_in.ReadUInt16(); break;
                    case TypeCode.Int32: value = m_in.ReadInt32(); break;
                    case TypeCode.UInt32: value = m_in.ReadUInt32(); break;
                    case TypeCode.Int64: value = m_in.ReadInt64(); break;
                    case TypeCode.UInt64: value = m_in.ReadUInt64(); break;
                    case TypeCode.Single: value = m_in.ReadSingle(); break;
                    case TypeCode.Double: value = m_in.ReadDouble(); break;
                    case TypeCode.Decimal: value = m_in.ReadDecimal(); break;
                    case TypeCode.DateTime: value = DateTime.FromBinary(m_in.ReadInt64()); break;
                    default: value = ReadString(); break;
                }
                return type.IsEnum ? Enum.ToObject(type, value) : value;
            }

            string ReadString()
            {
                string value = m_in.ReadString();
                return m_decrypt != null ? m_decrypt(value) : value;
            }
        }
    }
}
