/*
 * Defines the record that XmlSerializer fills for each pending-install entry, with every property
 * read from an XML attribute of the same name. Program decrypts and deserializes a list of these
 * records, and each one tells the updater what to install or remove under the client folder, and
 * where.
 */
using System.Xml.Serialization;

namespace RTUpdater
{
    public class Network
    {
        public Network()
        {
        }

        public class Distribution
        {
            public Distribution()
            {
            }

            public class fistrobutionOrdersOrder
            {
                [XmlAttribute]
                public string sha { get; set; }

                [XmlAttribute]
                public string clientpath { get; set; }

                /// <summary>
                /// The installer compares this against 0 and 1, and 1 turns the order into a
                /// removal instead of an install.
                /// </summary>
                [XmlAttribute]
                public byte delete { get; set; }

                [XmlAttribute]
                public string meta { get; set; }

                [XmlAttribute]
                public string name { get; set; }

                [XmlAttribute]
                public string remotepath { get; set; }

                [XmlAttribute]
                public byte restart { get; set; }

                /// <summary>
                /// XmlSerializer's Specified convention applies here: this records whether the
                /// matching attribute was present, and when false it suppresses that attribute on
                /// serialization.
                /// </summary>
                [XmlIgnore]
                public bool restartSpecified { get; set; }

                [XmlAttribute]
                public long size { get; set; }

                [XmlIgnore]
                public bool sizeSpecified { get; set; }

                [XmlAttribute]
                public string type { get; set; }

                [XmlAttribute]
                public string version { get; set; }

                [XmlAttribute]
                public string mod { get; set; }
            }
        }
    }
}
