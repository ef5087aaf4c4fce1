/*
 * Chooses the register manager for a format version: V250 and V210 have their own layouts, while
 * V0, V150 and any other value use the V0 layout.
 */
namespace TeSysUPS2Decoder
{
   static class TeSysUPS2RegisterManagerFactory
   {
      public static TeSysUPS2RegisterManager GetTeSysUPS2RegisterManager(TeSysUPS2Version ps2Version)
      {
         switch (ps2Version)
         {
            case TeSysUPS2Version.V250:
               return new TeSysUPS2RegisterManagerV250();

            case TeSysUPS2Version.V210:
               return new TeSysUPS2RegisterManagerV210();
               
            case TeSysUPS2Version.V0:
            case TeSysUPS2Version.V150:
            default:
               return new TeSysUPS2RegisterManagerV0();
         }
      }
   }
}
