/*
 * Serializable container holding an untyped list of objects.
 */
using System;
using System.Collections.Generic;

namespace FenviDex
{
    [Serializable]
    public class PAKFormat
    {
        public List<object> objects { get; set; }
    }
}
