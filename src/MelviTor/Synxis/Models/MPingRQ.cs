namespace MelviTor.Synxis.Models
{
    public class MPingRQ : MBaseModel
    {
        /// <summary>
        /// Carries only the base header values.
        /// </summary>
        public MPingRQ() { }
    }
}
