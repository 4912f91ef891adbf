/*
 * Holds one order entry that XmlSerializer maps to and from XML, each public property becoming an
 * attribute named after it. The class is nested inside Network.Distribution, so outside code
 * reaches it through both outer names. The two bool flags marked XmlIgnore never appear in the
 * XML; they follow the serializer's Specified convention and decide whether restart and size are
 * written.
 */
using System.Xml.Serialization;

namespace FenviDex
{
    public class Network
    {
        public class Distribution
        {
            public class fistrobutionOrdersOrder
            {
                /// <summary>
                /// A null string property is left out when writing, and an absent attribute leaves
                /// it null on reading.
                /// </summary>
                [System.Xml.Serialization.XmlAttributeAttribute()]
                public string sha { get; set; }

                [System.Xml.Serialization.XmlAttributeAttribute()]
                public string clientpath
                {
                    get;
                    set;
                }

                /// <summary>
                /// With no Specified companion, this byte is always written, and a missing
                /// attribute reads back as 0.
                /// </summary>
                [System.Xml.Serialization.XmlAttributeAttribute()]
                public byte delete
                {
                    get;
                    set;
                }

                [System.Xml.Serialization.XmlAttributeAttribute()]
                public string meta
                {
                    get;
                    set;
                }

                [System.Xml.Serialization.XmlAttributeAttribute()]
                public string name
                {
                    get;
                    set;
                }

                [System.Xml.Serialization.XmlAttributeAttribute()]
                public string remotepath
                {
                    get;
                    set;
                }

                [System.Xml.Serialization.XmlAttributeAttribute()]
                public byte restart
                {
                    get;
                    set;
                }

                /// <summary>
                /// Must be true for restart to be written; on reading it is set only when the
                /// attribute was present, so a missing value can be told from an explicit 0.
                /// </summary>
                [System.Xml.Serialization.XmlIgnoreAttribute()]
                public bool restartSpecified
                {
                    get;
                    set;
                }

                [System.Xml.Serialization.XmlAttributeAttribute()]
                public long size
                {
                    get;
                    set;
                }

                /// <summary>
                /// Works as restartSpecified does, for size.
                /// </summary>
                [System.Xml.Serialization.XmlIgnoreAttribute()]
                public bool sizeSpecified
                {
                    get;
                    set;
                }

                [System.Xml.Serialization.XmlAttributeAttribute()]
                public string type
                {
                    get;
                    set;
                }

                [System.Xml.Serialization.XmlAttributeAttribute()]
                public string version
                {
                    get;
                    set;
                }

                [System.Xml.Serialization.XmlAttributeAttribute()]
                public string mod
                {
                    get;
                    set;
                }
            }
        }
    }
}
