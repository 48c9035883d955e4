namespace FT.GenericBL
{
    public static class GenericMethods
    {
        /// <summary>
        /// Turns a day-month-year date with the given separator into yyyy-MM-dd
        /// </summary>
        public static string ConvertToSqlDate(string strDate, char cSeparator)
        {
            string[] strDateParts = strDate.Split(cSeparator);
            return strDateParts[2] + "-" + strDateParts[1] + "-" + strDateParts[0];
        }
    }
}
