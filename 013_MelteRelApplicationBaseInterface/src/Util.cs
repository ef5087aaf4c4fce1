/*
 * Holds one shared SizeF factor. It reads as (0, 0) until set.
 */
using System.Drawing;
namespace MelteRel.ApplicationBase.Interface
{
    public static class Util
    {
        public static SizeF Factor { get; set; }
    }
}
