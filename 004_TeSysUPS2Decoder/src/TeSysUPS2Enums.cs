/*
 * Integer codes that the V210 and V250 managers cast from the file tail into base and module
 * names, plus the format versions that pick a layout.
 */
namespace TeSysUPS2Decoder
{
   enum TeSysUPS2BaseType
   {
      Protector = 0,
      Starter = 1,
      Controller = 2,
      Unknown = 3,
   }

   enum TeSysUPS2ModuleType
   {
      empty = 0,
      LULC031 = 1,
      LULC032 = 2,
      LULC033 = 3,
      LULC07 = 4,
      LULC08 = 5,
      LULC09 = 6,
      LUFC14 = 7,
      LULC15 = 8,
      None = -1,
   }

   enum TeSysUPS2Version
   {
      V0 = 0,
      V150 = 150,
      V210 = 210,
      V250 = 250,
      None = -1,
   }
}
