/*
 * Describes a component for a property grid: its name, description, author and sample image are
 * editable, while the class and assembly names are hidden and used to match it to a runtime type.
 * ComponentData pairs a file name with raw bytes and a type.
 */
using static FenviDex.Network;
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Xml.Serialization;

namespace FenviDex
{
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class ComponentInformation
    {
        /// <summary>
        /// XmlIgnore keeps this out of serialized XML, so a deserialized instance leaves it null.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public Distribution.fistrobutionOrdersOrder order;

        public string name { get; set; }
        public string description { get; set; }
        public string author { get; set; }

        [Editor(typeof(ImageNameEditor), typeof(UITypeEditor))]
        public string sampleImage { get; set; }

        [XmlIgnore]
        [Browsable(false)]
        public string backupSampleImage { get; set; } //For saving the onsite image

        [Browsable(false)]
        public string classType { get; set; }

        [Browsable(false)]
        public string assembly { get; set; }


        public bool CheckType(Type type)
        {
            // Builds a name such as "Ns.Cls, Asm". Type.GetType returns null when it cannot
            // resolve that name, so an unknown class or assembly never equals a non-null type.
            return Type.GetType(classType + ", " + assembly) == type;
        }
    }

    [Serializable]
    public class ComponentData
    {
        public string fileName { get; set; }
        public byte[] data { get; set; }
        public Type dataType { get; set; }
    }
}
