/*
 * Holds a unique identifier with its type and context, each empty by default.
 */
using System;

namespace MelviTor.Synxis.Models
{
    public class MUniqueID
    {
        public string ID { get; set; } = "";
        public string Type { get; set; } = "";
        public string ID_Context { get; set; } = "";
    }
}
