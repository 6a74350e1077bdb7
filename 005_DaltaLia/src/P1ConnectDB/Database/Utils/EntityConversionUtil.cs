/*
 * Builds a new P1Account and copies the fields of a RestAccount into it through
 * RestEntityConverter.SimpleConversion.
 */
using DaltaLia.Database.Entity;
using ExcelAddin.Rest.Entity;
using DaltaLia.Rest.Util;

namespace P1ConnectDB.Database.Utils
{
    public class EntityConversionUtil
    {
        public static P1Account ConvertRestAccount(RestAccount restAccount)
        {
            P1Account p1Account = new P1Account();
            return (P1Account) RestEntityConverter.SimpleConversion(restAccount, p1Account);
        }
    }
}
