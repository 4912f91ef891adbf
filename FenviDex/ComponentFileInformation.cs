/*
 * Holds a component's file location, its identifying guid and an optional distribution order; the
 * two-argument constructor parses the guid text with Guid.Parse, which throws on malformed or null
 * input.
 */
using static FenviDex.Network.Distribution;
using System;

namespace FenviDex
{
    public class ComponentFileInformation
    {
        public ComponentFileInformation() { }

        public ComponentFileInformation(string filePathIn, string guidStr)
        {
            filePath = filePathIn;
            guid = Guid.Parse(guidStr);
        }

        public string filePath { get; set; }

        public Guid guid { get; set; }

        public fistrobutionOrdersOrder order { get; set; }
    }
}
