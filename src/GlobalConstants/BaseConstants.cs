/*
 * Holds shared string constants, including a 17-character timestamp format from year down to
 * milliseconds, plus settable static Config and CurrentEnvironment properties. The GetVariables
 * overloads flatten a configuration into key/value pairs: the parameterless one reads Config in
 * its own enumeration order, the other reads a given root sorted by key.
 */
using System.Collections.Generic;
using System.Linq;

using Microsoft.Extensions.Configuration;

namespace Obrolia.Tools.Utils.GlobalConstants;

public static class BaseConstants
{
    #region Constantes Globais
    public const string Company = "OBROLIA";

    //Player Name
    public const string Administrator = "Administrator";

    //Date format
    public const string ObroliaDateFormat = "yyyyMMddHHmmssfff";
    #endregion

    #region Properties

    public static IConfigurationRoot Config { get; set; }
    public static string CurrentEnvironment { get; set; }

    #endregion

    #region Static Methods

    public static IEnumerable<KeyValuePair<string, string>> GetVariables()
    {
        // Relies on Config having been assigned first; nothing in this class sets it.
        return Config.AsEnumerable();
    }

    public static IEnumerable<KeyValuePair<string, string>> GetVariables(IConfigurationRoot config)
    {
        return config.AsEnumerable().OrderBy(t => t.Key);
    }

    #endregion
}
