/*
 * Holds a sound file path and its allowed types; the one-element array defaults to ogg, the enum's
 * only value.
 */
using System.ComponentModel;

namespace FenviDex
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class SoundPath
    {
        public enum FileTypes
        {
            ogg,
        }

        public SoundPath()
        {
            allowedFileTypes = new FileTypes[1];
        }

        public string path { get; set; }
        public FileTypes[] allowedFileTypes { get; set; }
    }
}
