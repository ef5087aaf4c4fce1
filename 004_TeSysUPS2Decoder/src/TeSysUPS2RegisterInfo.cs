namespace TeSysUPS2Decoder
{
   /// <summary>
   /// Register and its value from ps2 file
   /// </summary>
   class TeSysUPS2RegisterInfo
   {
      public int Address
      {
         get;
         set;
      }

      public int Value
      {
         get;
         set;
      }

      /// <summary>
      /// Address comes from the embedded register set; Value is the raw 32-bit word from the file.
      /// </summary>
      public TeSysUPS2RegisterInfo(int address, int value)
      {
         Address = address;
         Value = value;
      }
   }
}
