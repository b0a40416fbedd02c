/*
 * Decides the license state from the KeyCode value under a fixed key in HKEY_LOCAL_MACHINE. A
 * value of "1" gives NORMAL for any application code. A value of "0" hands the open key to
 * TermOfValidity, which checks the trial period and may show dialogs. A missing key, a missing
 * value or any other value gives UNACTIVE.
 */
using Microsoft.Win32;

namespace KeyCheck
{
    internal class StateDecision
    {
        public int ApplicationMode(string appType)
        {
            int ret_code;
            bool findKeycode;
            string subKey = Constants.REGLICENSEPARH;
            string keyOfvalue = Constants.KEYCODE;
            string retKeycode;
            RegistryKey keyTestSubKey = Registry.LocalMachine.OpenSubKey(subKey);

            if (keyTestSubKey != null)
            {
                // "CantRead" is a sentinel default, so a missing value and a stored "CantRead" are
                // treated alike.
                retKeycode = (string)keyTestSubKey.GetValue(keyOfvalue, "CantRead");

                if (retKeycode != "CantRead")
                {
                    findKeycode = FindKeycodeRegistory(keyTestSubKey, retKeycode);
                    if (findKeycode == true)
                    {
                        ret_code = Constants.NORMAL;
                        keyTestSubKey.Close();
                    }
                    else
                    {
                        // Only this trial path validates appType; with KeyCode "1" even an invalid
                        // code returns NORMAL.
                        if (retKeycode == Constants.KEYCODETRIAL)
                        {
                            TermOfValidity top = new TermOfValidity();
                            ret_code = top.RestDayCalculation(appType, keyTestSubKey);
                            keyTestSubKey.Close();
                        }
                        else
                        {
                            ret_code = Constants.UNACTIVE;
                        }
                    }
                }
                else
                {
                    ret_code = Constants.UNACTIVE;
                }
            }
            else
            {
                ret_code = Constants.UNACTIVE;
            }

            return ret_code;
        }

        /// <summary>
        /// Returns true only for the exact string "1" (KEYCODENORMAL), so " 1" or "01" return
        /// false.
        /// </summary>
        private bool FindKeycodeRegistory(RegistryKey keyTestSubKey, string keycodeValue)
        {
            if (keycodeValue == Constants.KEYCODENORMAL)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
