/*
 * Declares an empty serializable callback type that property grids can expand through
 * ExpandableObjectConverter.
 */
using System;
using System.ComponentModel;

namespace FenviDex
{
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class BaseProgramCallbacks
    {
    }
}
