/*
 * Exception types for PDF conversion failures; the timeout variant always carries one fixed
 * message read from the resources.
 */
#region

using System;

using MelteRel.ApplicationBase.Common.Properties;

#endregion

namespace MelteRel.ApplicationBase.Common.Helpers
{
  public class PdfConvertException : Exception 
  {
    public PdfConvertException( string msg ) : base (msg)
    {
    }
  }
  public class PdfConvertTimeoutException : PdfConvertException
  {
      public PdfConvertTimeoutException() : base(Resources.Message_PdfConvertException) { }


  }
}
