using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Globalization;
using System.IO;
using Microsoft.Win32;


namespace BatteryCalibrationTool
{
    /// <summary>
    /// class LocalizationSupport
    /// for get langauge resources path.
    /// </summary>
    public class LocalizationSupport
    {
        /// <summary>
        /// get the path of the language folder.
        /// </summary>
        public string GetLangPath()
        {
            return _langPath;
        }
        /// <summary>
        /// get the folder name of the region.
        /// </summary>
        public string GetRegionFolder()
        {
            return _regionFolder;
        }
        #region Enums, Consts, Fields

        /// <summary>
        /// enumeration RegionEnum, it indicates the region value read from Registry
        /// </summary>

        public enum RegionEnum : int
        {
            /// <summary>
            /// Region Unknown, doesn't match any regions
            /// </summary>
            Region_Unknown = 0,

            /// <summary>
            /// Asia
            /// </summary>
            Region_ASIA = 0x7EF,

            /// <summary>
            /// Japan
            /// </summary>
            Region_JP = 0x10DC,

            /// <summary>
            /// US
            /// </summary>
            Region_US = 0x150C,

            /// <summary>
            /// Euro
            /// </summary>
            Region_EU = 0x10D5,

            /// <summary>
            /// China
            /// </summary>
            Region_CN = 0x7F0
        }



        /// <summary>
        /// Flags that specify the type of language or languages to retrieve.
        /// </summary>
        private const uint MUI_LANGUAGE_NAME = 0x8;

        /// <summary>
        /// registry key, for reading geo settings
        /// </summary>
        private const string REGISTRY_KEY_NAME_GEO = @"Control Panel\International\Geo";

        /// <summary>
        /// registry key, for geting the region value
        /// </summary>
        private const string VLU_REG_PATH = "software\\Sony Corporation\\Shared Info";

        /// <summary>
        /// registry key, for geting the region value
        /// </summary>
        private const string VLU_REG_KEY = "dwLocation";

        /// <summary>
        /// registry key, for geting the sub region value of china
        /// </summary>
        private const string VLU_CN_REG_KEY = "subdwLocation";

        #region For Language
        /// <summary>
        /// The language full path.
        /// </summary>
        private string _langPath = string.Empty;

        /// <summary>
        /// Current Culture.
        /// </summary>
        private string _currentCulture = string.Empty;

        /// <summary>
        /// The culture folder
        /// </summary>
        private string _cultureFolder = string.Empty;
        #endregion

        #region For Region
        /// <summary>
        /// Region Folder
        /// </summary>
        private string _regionFolder = string.Empty;
        #endregion

        #region Device default, hardware and language which is customer selected.
        /// <summary>
        /// The default path of English.
        /// </summary>
        private string _defaultLangPath = string.Empty;

        /// <summary>
        /// The current region's default language.
        /// </summary>
        private string _curRegionDefLangPath = string.Empty;

        /// <summary>
        /// current region name
        /// </summary>
        private string _curRegionName;

        #endregion

        #endregion

        #region Methods

        #region Public
        /// <summary>
        /// The constructor. Intialize the Language Path.
        /// </summary>
        public LocalizationSupport()
        {
            // Resolution order is: user preferred UI languages, then system preferred ones, then
            // the region's default language folder, then Default\en-US. The first existing folder
            // wins.
            bool bFound = false;

            // get current region name.
            this._curRegionName = GetRegionName(GetRegionEnumValue());

            // get the current region's default language.
            string curRegionDefLang = GetRegionDefaultLang(GetRegionEnumValue());


            //Language Path
            this._langPath = AppDomain.CurrentDomain.BaseDirectory + "langregion\\";

            //set default English path = "langregion" + "\" + "Default" + "en-US".
            this._defaultLangPath = this._langPath + @"Default\en-US";

            // set current region default language path = "langregion" + \Current Region + "\" +
            //current region's default Language "
            this._curRegionDefLangPath = this._langPath + this._curRegionName
                + @"\" + curRegionDefLang;

            // Get Current Culture
            this._currentCulture = System.Globalization.CultureInfo.CurrentUICulture.ToString();
            // A geo Nation value of "39" replaces the UI culture with en-CA.
            if ("39" == this.GetGeoID())
            {
                this._currentCulture = "en-CA";
            }

            //Intialize the USER UI & system UI preferred language array
            string strUserPreferedUILanguages = this.GetUserPreferredUILanguages();
            string[] strOsPrefLanuages;
            string strMatchedLang;
            StringBuilder strBuildTemp;
            // The list is null-separated and ends with an extra null, so empty entries are skipped
            // below.
            strOsPrefLanuages = strUserPreferedUILanguages.Split(new Char[] { '\0' });
            strMatchedLang = string.Empty;
            strBuildTemp = new StringBuilder(this._langPath);

            // firstly check user UI preferred language in customer selected region folder
            foreach (string item in strOsPrefLanuages)
            {
                // FindMuiResInCurrentRegion builds paths from _langPath. It must run while
                // _langPath is still the base langregion folder, before the assignment below.
                if (!string.IsNullOrEmpty(item) &&
                    this.FindMuiResInCurrentRegion(this._curRegionName, item, ref strMatchedLang))
                {
                    bFound = true;
                    break;
                }
            }

            // if not found check System UI preferred language in software preferred region list
            if (!bFound)
            {
                string strOsPrefLangs = this.GetSystemPreferredUILanguages();
                strOsPrefLanuages = strOsPrefLangs.Split(new Char[] { '\0' });
                foreach (string item in strOsPrefLanuages)
                {
                    if (!string.IsNullOrEmpty(item) &&
                        this.FindMuiResInCurrentRegion(this._curRegionName, item, ref strMatchedLang))
                    {
                        bFound = true;
                        break;
                    }
                }
            }

            // set preferred UI language found
            if (bFound)
            {
                // For example, region "EU" with match "de-DE" gives "<base>langregion\EU\de-DE".
                this._langPath = strBuildTemp.Append(this._curRegionName).Append("\\")
                                                    .Append(strMatchedLang).ToString();
                this._cultureFolder = strMatchedLang;
                this._regionFolder = this._curRegionName + "\\" +
                                       strMatchedLang;
            }
            else // if language of customer's region is not found, then try to get current region's default language
                if (Directory.Exists(this._curRegionDefLangPath))
            {
                // Reached only when no preferred language matched.
                this._langPath = this._curRegionDefLangPath;
                this._cultureFolder = curRegionDefLang;
                this._regionFolder = this._curRegionName + "\\" + curRegionDefLang;
                bFound = true;
            }
            // if current region lang resource file is not found, get English for default
            if (!bFound)
            {
                // The region default path is also pointed at English, so both paths agree after
                // the fallback.
                this._langPath = this._defaultLangPath;
                this._cultureFolder = "en-US";
                this._regionFolder = @"Default\en-US";
                this._curRegionDefLangPath = this._defaultLangPath;
                bFound = true;
            }
        }

        /// <summary>
        /// Get current language "Culture" value.
        /// </summary>
        /// <returns>current langauge. Ex. de-DE</returns>
        public string GetCurrentCultureName()
        {
            return this._cultureFolder;
        }

        /// <summary>
        /// Get "Language" and "Region" value.
        /// </summary>
        /// <returns>"Language" and "Region" value. Such as "en", "fr", "es" et al </returns>
        public string GetLanguageRegion()
        {
            string strLanguageRegion = this._cultureFolder;
            // Reduces en, fr and es variants to the bare language and maps zh-CHS to zh-CN. For
            // example, "en-GB" gives "en", "fr-CA" gives "fr", and "de-DE" stays as it is.
            if (this._cultureFolder.StartsWith("en"))
            {
                strLanguageRegion = "en";
            }
            else if (this._cultureFolder.StartsWith("fr"))
            {
                strLanguageRegion = "fr";
            }
            else if (this._cultureFolder.StartsWith("es"))
            {
                strLanguageRegion = "es";
            }
            else if (this._cultureFolder == "zh-CHS")
            {
                strLanguageRegion = "zh-CN";
            }
            else
            {
                strLanguageRegion = this._cultureFolder;
            }
            return strLanguageRegion;
        }

        /// <summary>
        /// Get current region name.
        /// </summary>
        /// <returns>current region.</returns>
        public string GetCurrentRegion()
        {
            return this._curRegionName;
        }

        /// <summary>
        /// Get region enum value
        /// </summary>
        /// <returns>Region Enum value</returns>
        public RegionEnum GetRegionEnumValue()
        {
            RegionEnum enumRegionValue = RegionEnum.Region_Unknown;
            RegionEnum enumRegionSubValue = RegionEnum.Region_Unknown;
            RegistryKey regKey = null;
            try
            {
                regKey = Registry.LocalMachine.OpenSubKey(VLU_REG_PATH, false);
                if (regKey != null)
                {
                    // A missing value converts to 0, which is Region_Unknown.
                    enumRegionValue = (RegionEnum)Convert.ToInt32(regKey.GetValue(VLU_REG_KEY));
                    enumRegionSubValue = (RegionEnum)Convert.ToInt32(regKey.GetValue(VLU_CN_REG_KEY));
                    // Only the listed values are kept; anything else becomes Unknown. Region_CN is
                    // not among them, so a plain dwLocation of that value also becomes Unknown.
                    switch (enumRegionValue)
                    {
                        case RegionEnum.Region_Unknown: break;
                        case RegionEnum.Region_ASIA: break;
                        case RegionEnum.Region_EU: break;
                        case RegionEnum.Region_JP: break;
                        case RegionEnum.Region_US: break;
                        default:
                            {
                                enumRegionValue = RegionEnum.Region_Unknown;
                                break;
                            }
                    }
                    // China comes only from subdwLocation, and it overrides whatever dwLocation
                    // gave.
                    if (enumRegionSubValue == RegionEnum.Region_CN)
                    {
                        enumRegionValue = enumRegionSubValue;
                    }
                    regKey.Close();
                }
            }
            catch (Exception)
            {
                if (regKey != null)
                {
                    regKey.Close();
                }
            }

            return enumRegionValue;
        }

        /// <summary>
        /// Get the region name of current region
        /// </summary>
        /// <param name="currentRegion">current region value </param>
        /// <returns>the folder name of the current region</returns>
        public string GetRegionName(RegionEnum currentRegion)
        {
            // Unknown maps to "Default", the same folder used for the English fallback.
            string strRegionName = "Default";
            if (RegionEnum.Region_ASIA == currentRegion)
            {
                strRegionName = "AP";
            }
            else if (RegionEnum.Region_EU == currentRegion)
            {
                strRegionName = "EU";
            }
            else if (RegionEnum.Region_US == currentRegion)
            {
                strRegionName = "US";
            }
            else if (RegionEnum.Region_CN == currentRegion)
            {
                strRegionName = "CN";
            }
            else if (RegionEnum.Region_JP == currentRegion)
            {
                strRegionName = "JP";
            }
            return strRegionName;
        }
        #endregion

        #region Private

        /// <summary>
        /// Get region defalut language.
        /// </summary>
        /// <param name="currentRegion">region value Enum</param>
        /// <returns>langauge name</returns>
        private string GetRegionDefaultLang(RegionEnum currentRegion)
        {
            // Unknown and Asia both default to en-US.
            string strRegionLang = "en-US";
            if (RegionEnum.Region_ASIA == currentRegion)
            {
                strRegionLang = "en-US";
            }
            else if (RegionEnum.Region_EU == currentRegion)
            {
                strRegionLang = "en-GB";
            }
            else if (RegionEnum.Region_US == currentRegion)
            {
                strRegionLang = "en-US";
            }
            else if (RegionEnum.Region_CN == currentRegion)
            {
                strRegionLang = "zh-CN";
            }
            else if (RegionEnum.Region_JP == currentRegion)
            {
                strRegionLang = "ja-JP";
            }
            return strRegionLang;
        }

        /// <summary>
        /// Get user UI preferred language.
        /// </summary>
        /// <returns>preferred langage of the user</returns>
        private string GetUserPreferredUILanguages()
        {
            uint iLanguageCount = 0;
            uint iLanguageListSize = 0;
            string szLanguagesBuffer = null;
            // The first call, with a null buffer, returns the required length in characters. The
            // second call fills a buffer of that length. Any failure yields an empty string, which
            // gives an empty language list.
            if (GetUserPreferredUILanguages(MUI_LANGUAGE_NAME,
                                                   ref iLanguageCount,
                                                   szLanguagesBuffer,
                                                   ref iLanguageListSize))
            {
                char[] chArray = new char[iLanguageListSize];
                szLanguagesBuffer = new string(chArray);
                if (!GetUserPreferredUILanguages(MUI_LANGUAGE_NAME,
                                                        ref iLanguageCount,
                                                        szLanguagesBuffer,
                                                        ref iLanguageListSize))
                {
                    szLanguagesBuffer = string.Empty;
                }
            }
            else
            {
                szLanguagesBuffer = string.Empty;
            }
            return szLanguagesBuffer;
        }

        /// <summary>
        /// Get geo ID.
        /// </summary>
        /// <returns>geo ID</returns>
        private string GetGeoID()
        {
            string geoID = string.Empty;
            try
            {
                RegistryKey regKey = Registry.CurrentUser.OpenSubKey(REGISTRY_KEY_NAME_GEO, false);
                if (regKey != null)
                {
                    // A missing "Nation" value leaves geoID null. Any exception is swallowed.
                    geoID = (string)regKey.GetValue("Nation");
                }
                regKey.Close();
            }
            catch
            {
                // Exception for GEO ID, but skip the exception.
            }
            return geoID;
        }

        /// <summary>
        /// Find Mui resource in current region folder.
        /// </summary>
        /// <param name="regionName">current region name.</param>
        /// <param name="LangName">current langauge name</param>
        /// <param name="matchedLangName">match language name from Os's preferred list.</param>
        /// <returns>TRUE if matched </returns>
        private bool FindMuiResInCurrentRegion(string regionName, string LangName, ref string matchedLangName)
        {
            bool isFound = false;
            StringBuilder strBuildtemp = new StringBuilder(this._langPath);
            string curRegionPath = strBuildtemp.Append(regionName).Append("\\").ToString();
            if (!string.IsNullOrEmpty(curRegionPath) && Directory.Exists(curRegionPath))
            {
                string geoID = GetGeoID();

                // Same en-CA rule as in the constructor, applied per candidate language.
                if (LangName == "en-US" && geoID == "39")
                {
                    LangName = "en-CA";
                }


                if (!string.IsNullOrEmpty(LangName))
                {
                    // matchedLangName is overwritten even when no folder is found. Callers use it
                    // only when true is returned.
                    matchedLangName = LangName;
                    // This appends to the same builder, so the path checked is the region folder
                    // plus the language.
                    if (Directory.Exists(strBuildtemp.Append(matchedLangName).ToString()))
                    {
                        isFound = true;
                    }

                    else if (regionName == this.GetRegionName(RegionEnum.Region_ASIA))
                    {
                        // In the Asia region, a missing exact folder maps zh-CN and zh-SG to zh-CN
                        // and any other zh variant to zh-TW. Non-zh names are rechecked unchanged.
                        if (LangName.Contains("zh"))
                        {
                            if (LangName.Equals("zh-CN") || LangName.Equals("zh-SG"))
                            {
                                matchedLangName = "zh-CN";
                            }
                            else
                            {
                                matchedLangName = "zh-TW";
                            }
                        }

                        if (Directory.Exists(curRegionPath + matchedLangName))
                        {
                            isFound = true;
                        }
                    }
                    else
                    {
                        // Outside Asia, the fallback is any folder sharing the primary language.
                        isFound = this.MatchByPrimaryLang(curRegionPath, LangName, ref matchedLangName);
                    }
                }
            }
            return isFound;
        }

        /// <summary>
        /// Match by primary lang.
        /// </summary>
        /// <param name="curRegionPath">current region path</param>
        /// <param name="langName">language name</param>
        /// <param name="MatchedLangName">match language name</param>
        /// <returns>the flag of result </returns>
        private bool MatchByPrimaryLang(string curRegionPath, string langName, ref string MatchedLangName)
        {
            // make sure length of curRegionPath is less than 248
            bool ret = false;
            if (!string.IsNullOrEmpty(curRegionPath) &&
                curRegionPath.Length < 248 &&
            Directory.Exists(curRegionPath))
            {
                DirectoryInfo dirInfo = new DirectoryInfo(curRegionPath);
                DirectoryInfo[] subDirInfo = dirInfo.GetDirectories();
                foreach (DirectoryInfo subDirTemp in subDirInfo)
                {
                    // Matches the first subfolder whose name contains the text before the first
                    // hyphen. For example, "fr-BE" matches a folder named "fr-FR". The order
                    // follows GetDirectories.
                    if (subDirTemp.Name.Contains(
                        langName.Substring(0, langName.IndexOf('-'))))
                    {
                        MatchedLangName = subDirTemp.Name;
                        ret = true;
                        break;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Get system preferred language.
        /// </summary>
        /// <returns>the system preferred language</returns>
        private string GetSystemPreferredUILanguages()
        {
            uint iLanguageCount = 0;
            uint iLanguageListSize = 0;
            string sLanguagesBuffer = null;
            // Same two-call size-then-fill pattern as the user list.
            if (GetSystemPreferredUILanguages(MUI_LANGUAGE_NAME,
                                              ref iLanguageCount,
                                              sLanguagesBuffer,
                                              ref iLanguageListSize))
            {
                char[] chArray = new char[iLanguageListSize];
                sLanguagesBuffer = new string(chArray);
                if (!GetSystemPreferredUILanguages(MUI_LANGUAGE_NAME,
                                                   ref iLanguageCount,
                                                   sLanguagesBuffer,
                                                   ref iLanguageListSize))
                {
                    sLanguagesBuffer = string.Empty;
                }
            }
            else
            {
                sLanguagesBuffer = string.Empty;
            }
            return sLanguagesBuffer;
        }

        /// <summary>
        /// The DLL for GetUserPreferredUILanguages.
        /// </summary>
        /// <param name="dwFlags">Flags</param>
        /// <param name="pulNumLanguages">pulNumLanguages</param>
        /// <param name="pwszLanguagesBuffer">pwszLanguagesBuffer</param>
        /// <param name="pcchLanguagesBuffer">pcchLanguagesBuffer</param>
        /// <returns>the effective value of the retrieval</returns>
        [DllImport("Kernel32.dll"
        , CharSet = CharSet.Auto)]
        private static extern bool GetUserPreferredUILanguages(uint dwFlags,
                                                  ref uint pulNumLanguages,
                                                  string pwszLanguagesBuffer,
                                                  ref uint pcchLanguagesBuffer);

        /// <summary>
        /// The DLL for GetSystemPreferredUILanguages.
        /// </summary>
        /// <param name="dwFlags">Flags</param>
        /// <param name="pulNumLanguages">pulNumLanguages</param>
        /// <param name="pwszLanguagesBuffer">pwszLanguagesBuffer</param>
        /// <param name="pcchLanguagesBuffer">pcchLanguagesBuffer</param>
        /// <returns>the effective value of the retrieval</returns>
        [DllImport("Kernel32.dll"
        , CharSet = CharSet.Auto)]
        private static extern bool GetSystemPreferredUILanguages(uint dwFlags,
                                                              ref uint pulNumLanguages,
                                                              string pwszLanguagesBuffer,
                                                              ref uint pcchLanguagesBuffer);

        #endregion

        #endregion

    }
}
