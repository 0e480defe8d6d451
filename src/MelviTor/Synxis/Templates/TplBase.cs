using System;
using System.Security;
using System.Text;
using System.Web;

namespace MelviTor.Synxis.Templates
{
    /// <summary>
    /// Base of the preprocessed Razor templates: Execute writes the message into a buffer that
    /// GenerateString returns. Values are escaped for XML unless they are IHtmlString or marked
    /// literal.
    /// </summary>
    public abstract class TplBase
    {
        private StringBuilder buffer = new StringBuilder();

        public abstract void Execute();

        public void WriteLiteral(string textToAppend)
        {
            buffer.Append(textToAppend);
        }

        public void Write(object value)
        {
            buffer.Append(value is IHtmlString html ? html.ToHtmlString() : Escape(value));
        }

        /// <summary>
        /// Each value is a (prefix, value, literal) triple, written after its prefix between the
        /// attribute's prefix and suffix.
        /// </summary>
        public void WriteAttribute(string name, string prefix, string suffix, params Tuple<string, object, bool>[] values)
        {
            buffer.Append(prefix);
            foreach (var value in values)
            {
                buffer.Append(value.Item1);
                buffer.Append(value.Item3 ? Convert.ToString(value.Item2) : Escape(value.Item2));
            }
            buffer.Append(suffix);
        }

        public string GenerateString()
        {
            buffer = new StringBuilder();
            Execute();
            return buffer.ToString();
        }

        private static string Escape(object value)
        {
            return SecurityElement.Escape(Convert.ToString(value)) ?? "";
        }
    }

    public abstract class TplAckResaBase : TplBase { }
    public abstract class TplPingBase : TplBase { }
    public abstract class TplSoapBase : TplBase { }
    public abstract class TplHotelGetMsgRQBase : TplBase { }
    public abstract class TplHotelInvCountNotifRQBase : TplBase { }
    public abstract class TplHotelRateAmountNotifRQBase : TplBase { }
    public abstract class TplHotelResNotifRQBase : TplBase { }
}
