// Stand-in for DatabaseFactory of Microsoft's Enterprise Library data block (Microsoft.Practices.EnterpriseLibrary.Data),
// which no package registry here serves: written from MyAccessProvider's calls, with only the members they use.
using System.Configuration;
using System.Data.Common;

namespace Microsoft.Practices.EnterpriseLibrary.Data
{
    public static class DatabaseFactory
    {
        /// <summary>The default database, named by the appSetting defaultDatabase.</summary>
        public static Database CreateDatabase()
        {
            // This stub reads appSettings, whereas Enterprise Library takes defaultDatabase from
            // its dataConfiguration section.
            return CreateDatabase(ConfigurationManager.AppSettings["defaultDatabase"]);
        }

        /// <summary>The connectionStrings entry of that name, through the provider its providerName registers.</summary>
        public static Database CreateDatabase(string name)
        {
            ConnectionStringSettings settings = ConfigurationManager.ConnectionStrings[name];
            return new Database(settings.ConnectionString, DbProviderFactories.GetFactory(settings.ProviderName));
        }
    }
}
