// Stand-in for the maker's licensing helper program (OneLicensingWrapper\Licensing.Service.exe)
// that 024's LicenseManager starts as "<command> <LCID>". There is no licence server here, so every
// command is refused: the program writes its error result to standard error the way LicenseManager
// reads it (one ErrorResult for ActivateStartup, a list of them for CheckoutStartup, serialized by
// 021's SerializeDeserialize) and exits with code 1. It never grants, creates or stores a licence.
using System;
using System.Collections.Generic;
using LicensingSerializeDeserialize;

namespace Licensing.Service
{
    /// <summary>The error record LicenseManager deserializes (same element names as its ErrorResult).</summary>
    public class ErrorResult
    {
        public string Caption { get; set; }
        public string Message { get; set; }
    }

    public static class Program
    {
        public const int Refused = 1;

        public static int Main(string[] args)
        {
            string command = args.Length > 0 ? args[0] : string.Empty;
            var refusal = new ErrorResult
            {
                Caption = "Licensing",
                Message = "No licence could be checked out: the licence server is not available."
            };

            if (command == "ActivateStartup")
            {
                refusal.Message = "The product could not be activated: the licence server is not available.";
                Console.Error.WriteLine(SerializeDeserialize.Serialize(refusal));
            }
            else
            {
                Console.Error.WriteLine(SerializeDeserialize.SerializeErrorResult(new List<ErrorResult> { refusal }));
            }

            return Refused;
        }
    }
}
