/*
 * Exposes the gateway's settings as static properties that read the config file afresh on every
 * access, with nothing cached. The connection string comes from connectionStrings and every other
 * value from appSettings, under a key equal to the property's name.
 */
using System;
using System.Configuration;

namespace FT.GenericBL
{
    public static class GenericConfigManager
    {
        /// <summary>
        /// If no connection string has this name, the indexer gives null and reading
        /// ConnectionString throws.
        /// </summary>
        public static string PG_CONN_STRING => ConfigurationManager.ConnectionStrings["PG_CONN_STRING"].ConnectionString;
    }

    public static class PGConfigManager
    {
        public static string PG_LOGFILE_PATH => AppSetting("PG_LOGFILE_PATH");
        public static string PG_PROXY_IP => AppSetting("PG_PROXY_IP");
        public static string PG_PROXY_PORT => AppSetting("PG_PROXY_PORT");
        public static string PG_PROXY_USERNAME => AppSetting("PG_PROXY_USERNAME");
        public static string PG_PROXY_PWD => AppSetting("PG_PROXY_PWD");
        public static string PG_ATOM_NEWREQUESTFORMAT => AppSetting("PG_ATOM_NEWREQUESTFORMAT");
        public static string PG_ING_HOLDCODE => AppSetting("PG_ING_HOLDCODE");
        public static string PG_CBI_ENCRYPTION_KEY => AppSetting("PG_CBI_ENCRYPTION_KEY");
        public static string PG_UPIHDFC_MERCHANT_CATEGORY_CODE => AppSetting("PG_UPIHDFC_MERCHANT_CATEGORY_CODE");

        private static string AppSetting(string strKey)
        {
            return Convert.ToString(ConfigurationManager.AppSettings[strKey]);
        }
    }
}
