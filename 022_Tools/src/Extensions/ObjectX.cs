/*
 * Converts any object to a string or an int with fallbacks: null gives an empty string or zero,
 * and text that int.TryParse rejects also gives zero.
 */
namespace Tools.Extensions
{
    public static class ObjectX
    {
        public static string ParseNaE(object toParse)
        {
            string toReturn = "";

            if (toParse != null)
            {
                toReturn = toParse.ToString();
            }
            return toReturn;
        }

        public static int ParseNaZ(object toParse)
        {
            int toReturn = 0;

            if(toParse != null)
            {
                int.TryParse(toParse.ToString(),out toReturn);
            }

            return toReturn;
        }

    }
}
