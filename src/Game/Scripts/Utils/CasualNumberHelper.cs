/*
 * Formats an int as a short string, truncating rather than rounding: 1234 gives "1.2K", 999999
 * gives "999.9K" and 1234567 gives "1.23M".
 */
namespace Assets.Game.Scripts.Utils
{
    public static class CasualNumberHelper
    {
        public static string ToCasual(this int number)
        {
            string result = number.ToString();
            int numberLength = result.Length;
        
            // Only values with 7 to 9 digits get the M form. Ten-digit values up to int.MaxValue
            // fall through unchanged, as do negative numbers and values below 1000.
            if (number >= 1000000)
            {
                switch (numberLength)
                {
                    case 7:
                    case 8:
                    case 9:
                        result = result.Substring(0, numberLength - 6) 
                                 + "." 
                                 + result.Substring(numberLength - 6, 2) 
                                 + "M";
                        break;
                }
            }
            else if (number >= 0)
            {
                // The digits before the last three become the whole part and the next digit
                // becomes the decimal, so 12345 gives "12.3K".
                switch (numberLength)
                {
                    case 4:
                    case 5:
                    case 6:
                        result = result.Substring(0, numberLength - 3)
                                 + "." 
                                 + result.Substring(numberLength - 3, 1) 
                                 + "K";
                        break;
                }
            }

            return result;
        }
    }
}
