/*
 * Keeps a registry of types treated as predefined, seeded with primitive types, string, Guid and
 * several wrapper types, plus a holder that pairs a Guinan with a StatTracker. Callers read the
 * registry only through a copy, so AddPredefinedType is the only way it grows.
 */
using System;
using System.Drawing.Design;

namespace FenviDex
{
    public static class ExposedTypes
    {
        private static readonly System.Collections.Generic.List<System.Type> m_predefinedTypes = new System.Collections.Generic.List<System.Type>
        {
            typeof(bool),
            typeof(char),
            typeof(string),
            typeof(int),
            typeof(uint),
            typeof(long),
            typeof(ulong),
            typeof(float),
            typeof(double),
            typeof(System.Guid),
            typeof(XmlColor),
            typeof(XmlFont),
            typeof(InputTriggers),
            typeof(ImagePath),
            typeof(SoundPath)
        };

        public static System.Collections.Generic.List<System.Type> GetPredefinedTypes()
        {
            // Returns a new list each call, so changes made by the caller never reach the shared
            // registry.
            return new System.Collections.Generic.List<System.Type>(m_predefinedTypes);
        }

        public static bool AddPredefinedType(System.Type t)
        {
            // A type already present is rejected with false and the list is left as it was.
            if (m_predefinedTypes.Contains(t) == true)
            {
                return false;
            }
            m_predefinedTypes.Add(t);
            return true;
        }
    }


	public class BindingCoreClasses
	{
        public Guinan guinan { get; set; }
        public StatTracker statTracker { get; set; }
    }
}
