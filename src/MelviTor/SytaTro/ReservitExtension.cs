/*
 * Maps each ReservitStatus value to the text compared against a reservation's ResStatus.
 */
using System;

namespace MelviTor.SytaTro
{
    public static class ReservitExtension
    {
        public static string StringValue(this ReservitStatus status)
        {
            switch (status)
            {
                case ReservitStatus.Initiate:
                    return "Initiate";
                case ReservitStatus.Cancel:
                    return "Cancel";
                case ReservitStatus.Modify:
                    return "Modify";
            }
            // Reached for any value outside the three cases, such as an undefined integer cast to
            // the enum.
            throw new Exception("unknown reservit status");
        }
	}
}
