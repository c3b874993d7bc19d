/*
 * Reads the OutlookMailControlFlag entry from the appSettings section of the running executable's
 * configuration file and returns its text.
 */
using System.Configuration;

namespace Lorvolin.CA.OutlookIntegration2010.GetConfigParameters
{
    public class Parametername
    {
        public const string OUTLOOKMAILCONTROLFLAG = "OutlookMailControlFlag";
    }

    public class GetConfigParamters
    {
        public static string GetOutlookMailControlFlag()
        {
            string value;
            try
            {
              
                System.Configuration.Configuration configuration = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                System.Configuration.AppSettingsSection appSection = (AppSettingsSection) configuration.GetSection("appSettings");
                // A missing key makes the indexer return null, so Value throws and the catch
                // returns an empty string.
                value = appSection.Settings[Parametername.OUTLOOKMAILCONTROLFLAG].Value;
               
            }
            catch {
                value = "";
            }
            return value;
        }
    }
}
