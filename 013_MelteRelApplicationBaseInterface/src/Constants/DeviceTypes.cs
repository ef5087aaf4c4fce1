namespace MelteRel.ApplicationBase.Interface.Constants
{
   /// <summary>
   /// This class contains the Device Types Supported.
   /// </summary>
   public class DeviceTypes
   {
      #region Constants

      #endregion Constants
   }
}
