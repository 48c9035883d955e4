/*
 * Parses strings of exactly the form dd-MM-yyyy into a DateTime; any other form throws
 * FormatException.
 */
using System;
using System.Globalization;

namespace FT.TradingBL
{
    public static class Utility
    {
        public static DateTime ConvertToDate(string strDate)
        {
            return DateTime.ParseExact(strDate, "dd-MM-yyyy", CultureInfo.InvariantCulture);
        }
    }
}
