/*
 * Works out the trial state for one application from its install date in the registry.
 * RestDayCalculation maps the application code to a value name, parses the stored date, counts the
 * days left of a 30-day trial and shows the matching dialog through Message. That dialog may run
 * the registration program, so KeyCode is read again afterwards; a registration made from the
 * dialog turns the result into NORMAL.
 */
using System;
using Microsoft.Win32;

namespace KeyCheck
{
    internal class TermOfValidity
    {
        public int RestDayCalculation(string appType, RegistryKey keyTestSubKey)
        {
            int ret_code;
            string targetKey;
            string firstEntryData;
            string keyOfvalue;
            string retKeycode;

            // An unknown code comes back as the INVALIDPARAMETER sentinel instead of a value name.
            string appKey = AppTypeCheck(appType);
            if (appKey != Constants.INVALIDPARAMETER)
            {
                targetKey = appKey;
                // A missing install-date value gives "CantRead" and leads to UNACTIVE without any
                // dialog.
                firstEntryData = (string)keyTestSubKey.GetValue(targetKey, "CantRead");

                if (firstEntryData != "CantRead")
                {
                    // The date must be month-day-year with hyphens and a four-digit year, read
                    // with the invariant culture. Other text throws and ends in the catch, giving
                    // UNACTIVE.
                    string[] dateFormats = { "M-d-yyyy" };
                    // Today is taken at midnight and the parsed date has no time part, so the
                    // difference is a whole number of days.
                    System.DateTime todayDate = System.DateTime.Now.Date;

                    try
                    {
                        System.DateTime firstInstallDate = System.DateTime.ParseExact(
                                firstEntryData, dateFormats, System.Globalization.DateTimeFormatInfo.InvariantInfo, System.Globalization.DateTimeStyles.None);

                        // Example: a date 10 days ago gives an end 20 days ahead, so restDay is 20
                        // and MESSAGE1 is shown. A date 30 or more days ago gives 0 or less and
                        // MESSAGE2. A future date gives more than 30 days.
                        DateTime trialEndDate = firstInstallDate.AddDays(30);
                        TimeSpan rest = trialEndDate - todayDate;
                        int restDay = rest.Days;
                        // Language defaults to "English" when the value is absent.
                        string retLanguage = (string)keyTestSubKey.GetValue("Language", "English");
                        Message dialog = new Message();

                        if (restDay > 0)
                        {
                            // trial mode
                            dialog.messageDislay(appType, retLanguage, "MESSAGE1", restDay);

                            keyOfvalue = Constants.KEYCODE;
                            retKeycode = (string)keyTestSubKey.GetValue(keyOfvalue, "CantRead");
                            // KeyCode is read again because the registration program may have set
                            // it to "1" while the dialog waited.
                            if (retKeycode == Constants.KEYCODENORMAL)
                            {
                                ret_code = Constants.NORMAL;
                            }
                            else
                            {
                                ret_code = Constants.TRIAL;
                            }
                        }
                        else
                        {
                            // Unactive mode
                            dialog.messageDislay(appType, retLanguage, "MESSAGE2", restDay);

                            keyOfvalue = Constants.KEYCODE;
                            retKeycode = (string)keyTestSubKey.GetValue(keyOfvalue, "CantRead");
                            // Even after expiry, a registration completed from the dialog returns
                            // NORMAL.
                            if (retKeycode == Constants.KEYCODENORMAL)
                            {
                                ret_code = Constants.NORMAL;
                            }
                            else
                            {
                                ret_code = Constants.UNACTIVE;
                            }
                        }
                    }
                    catch
                    {
                        // Error : there is an unexpected data in the date.
                        ret_code = Constants.UNACTIVE;
                    }
                }
                else
                {
                    // don't read date data.(Unactive mode)
                    ret_code = Constants.UNACTIVE;
                }
            }
            else
            {
                // 引数がない、引数が件数違う、引数に想定外の文字列
                Message dialog2 = new Message();
                dialog2.messageForDeveloper(Constants.INVALIDPARAMETER);

                ret_code = Constants.UNACTIVE;
            }

            return ret_code;
        }

        /// <summary>
        /// Maps an application code to its install-date value name. Anything else yields the
        /// INVALIDPARAMETER sentinel, which the caller compares against.
        /// </summary>
        private string AppTypeCheck(string appType)
        {
            string appKey;

            switch (appType)
            {
                case Constants.LDR:
                    appKey = Constants.InstallDateLDR;
                    break;
                case Constants.NV2:
                    appKey = Constants.InstallDateNV2;
                    break;
                case Constants.NV3:
                    appKey = Constants.InstallDateNV3;
                    break;
                case Constants.NV4:
                    appKey = Constants.InstallDateNV4;
                    break;
                default:
                    appKey = Constants.INVALIDPARAMETER;
                    break;
            }

            return appKey;
        }
    }
}
