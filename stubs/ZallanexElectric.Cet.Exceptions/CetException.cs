// Stand-in for the maker's ZallanexElectric.Cet.Exceptions library: the exception the shell
// stand-ins throw when the tool hands them something they cannot work with.
using System;

namespace ZallanexElectric.Cet.Exceptions
{
    [Serializable]
    public class CetException : Exception
    {
        public CetException(string message) : base(message)
        {
        }
    }
}
