/*
 * Shows the license-state dialogs in one of five languages and, when the user answers Yes, runs
 * the license registration program and waits for it to finish. messageDislay takes a display name
 * from the application code and a message set from messageNumber: MESSAGE1 is for a running trial
 * with days left, MESSAGE2 for an expired trial. Both routes pass the Yes/No answer to
 * displayRegistrationDialog, so the method returns only after any registration run has ended.
 * messageForDeveloper is separate and shows a fixed notice for a bad command parameter. The class
 * keeps no state between calls.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;

namespace KeyCheck
{
    internal class Message
    {
        /// <summary>
        /// メッセージ１（制限中）とメッセージ2（制限消失）を切替表示する
        /// 　制限中の場合は　制限解除するかいなか　を選択させ
        /// 　制限外（使用権消失）になった場合は　制限解除するかいなか　を選択させ
        /// 　「はい」が選択されたらレジストレーションダイアログを起動する
        /// </summary>
        /// <param name="appType">引数（appType)</param>
        /// <param name="language">言語設定　参照</param>
        /// <param name="messageNumber">使用メッセージ MESSAGE1:制限中 MESSAGE2:評価期間終了</param>
        public void messageDislay(string appType, string language, string messageNumber, int restDate)
        {
            // selectMessageButton is assigned in every language branch, so it is always set before
            // displayRegistrationDialog reads it.
            string appName;
            DialogResult selectMessageButton;

            // Maps the command-line code (Constants.LDR to NV4) to the product name that is
            // inserted into every message text.
            switch (appType)
            {
                case Constants.LDR:
                    appName = "WindLDR";
                    break;
                case Constants.NV2:
                    appName = "WindO/I-NV2";
                    break;
                case Constants.NV3:
                    appName = "WindO/I-NV3";
                    break;
                case Constants.NV4:
                    appName = "WindO/I-NV4";
                    break;
                default:
                    // An unknown code gets three spaces as its name, so the message still appears
                    // but the name is blank. TermOfValidity rejects unknown codes before calling
                    // here, so that caller never reaches this branch.
                    appName = "   ";
                    break;
            }

            // Only "MESSAGE1" and "MESSAGE2" show a dialog. Any other messageNumber returns
            // without showing anything or starting registration.
            switch (messageNumber)
            {
                // The trial is still running: an information dialog states restDate remaining days
                // and offers to remove the restriction now.
                case ("MESSAGE1"):
                    // language comes from the registry Language value. The comparison is exact and
                    // case-sensitive, so for example "english" falls through to the final else.
                    if (language == "English")
                    {
                        // The title is the same fixed text in every dialog; only the body changes
                        // with the language.
                        selectMessageButton = MessageBox.Show(appName + " has restriction.\nDo you want to remove the restriction before launching the " + appName + "?"
                                        + "\n\n(Even if you do not remove the restriction, you can use all the functions of " + appName + " for the remaining " + restDate + " day(s).)"
                                        , "Automation Organizer"
                                        , MessageBoxButtons.YesNo
                                        , MessageBoxIcon.Information
                                         );
                    }
                    else if (language == "Japanese")
                    {
                        selectMessageButton = MessageBox.Show(appName + "には制限がかかっています。\n" + appName + "を起動する前に制限を解除しますか?"
                                        + "\n\n(制限を解除しない場合でも、残り" + restDate + "日間は" + appName + "が持つすべての機能を使用できます。)"
                                        , "Automation Organizer"
                                        , MessageBoxButtons.YesNo
                                        , MessageBoxIcon.Information
                                         );
                    }
                    else if (language == "Chinese")
                    {
                        selectMessageButton = MessageBox.Show(appName + "有限制。\n是否要在启动" + appName + "之前消除限制?"
                                        + "\n\n(即使不消除限制，仍可在剩余的" + restDate + "天内使用" + appName + "的所有功能。)"
                                        , "Automation Organizer"
                                        , MessageBoxButtons.YesNo
                                        , MessageBoxIcon.Information
                                         );
                    }
                    else if (language == "German")
                    {
                        selectMessageButton = MessageBox.Show(appName + " hat eine Einschränkung.\nMöchten Sie die Einschränkung entfernen, bevor Sie " + appName + " starten?"
                                            + "\n\n(Auch wenn Sie die Einschränkung nicht entfernen, können Sie alle Funktionen von " + appName + " für den/die verbleibenden " + restDate + " Tag(e) verwenden.)"
                                            , "Automation Organizer"
                                            , MessageBoxButtons.YesNo
                                            , MessageBoxIcon.Information
                                             );
                    }
                    else if (language == "Spanish")
                    {
                        selectMessageButton = MessageBox.Show(appName + " tiene restricciones.\n¿Desea eliminar la restricción antes de lanzar " + appName + "?"
                                            + "\n\n(Incluso si no elimina la restricción, puede usar todas las funciones de " + appName + " durante los siguientes " + restDate + " días.)"
                                            , "Automation Organizer"
                                            , MessageBoxButtons.YesNo
                                            , MessageBoxIcon.Information
                                             );
                    }
                    else
                    {
                        // Any language not matched above gets the same English text as the English
                        // branch.
                        selectMessageButton = MessageBox.Show(appName + " has restriction.\nDo you want to remove the restriction before launching the " + appName + "?"
                                        + "\n\n(Even if you do not remove the restriction, you can use all the functions of " + appName + " for the remaining " + restDate + " day(s).)"
                                        , "Automation Organizer"
                                        , MessageBoxButtons.YesNo
                                        , MessageBoxIcon.Information
                                         );
                    }

                    // On Yes this call blocks until registration ends, so the caller's next
                    // registry read sees whatever KeyCode the registration wrote.
                    displayRegistrationDialog(selectMessageButton);
                    break;

                // The trial has expired: a warning dialog points the user to the registration
                // dialog. restDate is not used in these texts.
                case ("MESSAGE2"):
                    if (language == "English")
                    {
                        // The escaped quotes put the registration dialog's title in quotation
                        // marks inside the message.
                        selectMessageButton = MessageBox.Show("The evaluation period for " + appName + " has expired.\nDo you want to remove the restriction and continue to use " + appName + "?"
                                        + "\n\n(If you want to continue to use " + appName + ", click the [Yes] button to launch \"Registration of License for Automation Organizer\" dialog box and enter the Serial Number and KeyCode.)"
                                        , "Automation Organizer"
                                        , MessageBoxButtons.YesNo
                                        , MessageBoxIcon.Warning
                                        );
                    }
                    else if (language == "Japanese")
                    {
                        // appName is inserted two or three times per text, so with an unknown code
                        // each of those places shows three spaces.
                        selectMessageButton = MessageBox.Show(appName + "の評価期間は終了しました。\n制限を解除して引き続き" + appName + "を使用しますか？"
                                        + "\n\n(引き続き" + appName + "を使用する場合、[はい]ボタンをクリックして[Automation Organizerのライセンス登録]ダイアログを起動し、シリアル番号とキーコードを入力してください。)"
                                        , "Automation Organizer"
                                        , MessageBoxButtons.YesNo
                                        , MessageBoxIcon.Warning
                                        );
                    }
                    else if (language == "Chinese")
                    {
                        selectMessageButton = MessageBox.Show(appName + "的评估期限已过期。\n是否要消除限制并继续使用" + appName + "?"
                                        + "\n\n(如果想要继续使用" + appName + ",请单击[是]按钮以启动\"Automation Organizer 许可证注册\"对话框，并输入序列号和键码。)"
                                        , "Automation Organizer"
                                        , MessageBoxButtons.YesNo
                                        , MessageBoxIcon.Warning
                                        );
                    }
                    else if (language == "German")
                    {
                        selectMessageButton = MessageBox.Show("Die Testphase für " + appName + " ist abgelaufen.\nMöchten Sie die Einschränkung entfernen, bevor Sie " + appName + " weiterverwenden?"
                                        + "\n\n(Falls Sie " + appName + " weiterverwenden wollen, klicken sie auf die Schaltfläche [Ja], um das Dialogfenster \"Registrierung der Lizenz für Automation Organizer\" zu öffnen, und geben Sie dann die Seriennummer und den Keycode ein.)"
                                        , "Automation Organizer"
                                        , MessageBoxButtons.YesNo
                                        , MessageBoxIcon.Warning
                                        );
                    }
                    else if (language == "Spanish")
                    {
                        selectMessageButton = MessageBox.Show("El periodo de prueba de " + appName + " ha expirado.\n¿Desea eliminar la restricción y continuar usando " + appName + "?"
                                        + "\n\n(Si desea continuar usando " + appName + ", haga clic en el botón [Sí] para lanzar el cuadro de diálogo «Registro de licencia para Automation Organizer» e introduzca el Número de serie y el Código clave.)"
                                        , "Automation Organizer"
                                        , MessageBoxButtons.YesNo
                                        , MessageBoxIcon.Warning
                                        );
                    }
                    else
                    {
                        // This uses the same English fallback as in MESSAGE1.
                        selectMessageButton = MessageBox.Show("The evaluation period for " + appName + " has expired.\nDo you want to remove the restriction and continue to use " + appName + "?"
                                        + "\n\n(If you want to continue to use " + appName + ", click the [Yes] button to launch \"Registration of License for Automation Organizer\" dialog box and enter the Serial Number and KeyCode.)"
                                        , "Automation Organizer"
                                        , MessageBoxButtons.YesNo
                                        , MessageBoxIcon.Warning
                                        );
                    }

                    // This is the same blocking hand-off as in MESSAGE1. After it returns,
                    // TermOfValidity reads KeyCode again to decide between NORMAL and UNACTIVE.
                    displayRegistrationDialog(selectMessageButton);

                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// パラメータが不正にてダイアログ表示
        ///     引数が不正の場合、アプリを開発する側が確認用に表示する
        /// </summary>
        /// <param name="messageNumber">使用メッセージ：INVALIDPARAMETER</param>
        public void messageForDeveloper(string messageNumber)
        {
            // Only Constants.INVALIDPARAMETER shows a notice, an OK-only stop dialog whose answer
            // is not used. Any other value does nothing.
            switch (messageNumber)
            {
                case (Constants.INVALIDPARAMETER):
                    MessageBox.Show("This command parameter is invalid."
                                    , "Message for developer"
                                    , MessageBoxButtons.OK
                                    , MessageBoxIcon.Stop
                                    );
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Starts the registration program from a fixed path under the 32-bit Program Files folder
        /// and blocks until it exits. Any answer other than Yes does nothing.
        /// </summary>
        private void displayRegistrationDialog(DialogResult selectMessageButton)
        {
            // Any exception from starting or waiting, such as a missing program file, is
            // swallowed, so the license check goes on with the registry as it stands.
            try
            {
                if (selectMessageButton == DialogResult.Yes)
                {
                    // ライセンス登録ダイアログを起動して、プロセス終了を待つ
                    // ライセンス登録ダイアログ内コードは管理者権限が必要なため、ここで実行する
                    Process targetAppProcess = Process.Start(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86) + "\\TALVINIA\\TALVINIA Automation Organizer\\RegistrationLicense\\KeyReg.exe");
                    // The wait is needed: without it the caller would read KeyCode again before
                    // the user finished registering and would report the old state.
                    targetAppProcess.WaitForExit();
                }
            }
            catch
            {
                //!!Void!! Please continue...
            }
        }
    }
}
