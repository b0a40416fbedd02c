/*
 * Shared codes: the exit states returned to the caller, the command-line application codes, and
 * the registry key, value names and KeyCode values that the checks compare against.
 */
namespace KeyCheck
{
    internal class Constants
    {
        ///
        /// 状態定数
        ///
        public const int NORMAL = 0;
        public const int TRIAL = 1;
        public const int UNACTIVE = 2;

        ///
        /// 日付定数
        ///
        public const int NODATE = 0;            // インストール日付なし(個別CDモード)
        public const string LDR = "1";          // LDR experience
        public const string NV2 = "2";          // O/I NV2
        public const string NV3 = "3";          // O/I NV3
        public const string NV4 = "4";          // O/I NV4
        public const string INVALIDPARAMETER = "Invalidparameter";  //不正なパラメータ

        public const string KEYCODE = "KeyCode";
        public const string REGLICENSEPARH = "SOFTWARE\\Talvinia\\License";
        /// <summary>
        /// A KeyCode value of "1" means licensed and "0" means trial. StateDecision treats any
        /// other value as UNACTIVE.
        /// </summary>
        public const string KEYCODENORMAL = "1";
        public const string KEYCODETRIAL = "0";
        /// <summary>
        /// These are the names of values under the license key that hold each application's first
        /// install date as month-day-year text.
        /// </summary>
        public const string InstallDateLDR = "InstallDateLDR";
        public const string InstallDateNV2 = "InstallDateNV2";
        public const string InstallDateNV3 = "InstallDateNV3";
        public const string InstallDateNV4 = "InstallDateNV4";
    }
}
