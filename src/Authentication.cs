/*
 * Checks a license key against a server and keeps the accepted key in the registry under
 * HKLM\Software\<company>\<product>, value "license". Activation is the entry point. With an empty
 * key it prompts through dlgAuthenticate and posts in mode 0; otherwise it posts the given key in
 * mode 1. AuthenticateKey sends the request through the main form's PostData to Url, so Url must
 * be set before Activation, and turns the reply into an ActivationResult. Replies ERROR3 and
 * ERROR4 clear the stored key, so the next ReadLicensekey returns an empty string.
 */
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace Resale
{
    public class Authentication
    {
        /// <summary>
        /// Main form whose PostData performs the exchange with the server; it is used on every
        /// AuthenticateKey call.
        /// </summary>
        private Form1 _mainform;
        private string _url;
        public string Url
        {
            get
            {
                return this._url;
            }
            set
            {
                this._url = value;
            }
        }
        public Authentication(Form1 value)
        {
            this._mainform = value;
        }
        public string ReadLicensekey()
        {
            string text = "Software\\" + Application.CompanyName + "\\" + Application.ProductName;
            // CreateSubKey opens the key or creates it if missing, so a first run yields the
            // default empty string rather than null.
            RegistryKey registryKey = Registry.LocalMachine.CreateSubKey(text);
            return (string)registryKey.GetValue("license", "");
        }
        private void WriteLicensekey(string key)
        {
            string text = "Software\\" + Application.CompanyName + "\\" + Application.ProductName;
            RegistryKey registryKey = Registry.LocalMachine.CreateSubKey(text);
            registryKey.SetValue("license", key);
        }
        /// <summary>
        /// Returns true only when the server answers OK. In the prompt branch only a Registered
        /// result stores the key. A SyntaxError followed by Retry shows the dialog again, while
        /// cancelling the dialog, declining Retry or any other error leaves the loop and returns
        /// false.
        /// </summary>
        public bool Activation(string key, string ver)
        {
            Authentication.ActivationResult activationResult;
            if (key == "")
            {
                bool flag;
                dlgAuthenticate dlgAuthenticate = new dlgAuthenticate();
                do
                {
                    flag = false;
                    if (dlgAuthenticate.ShowDialog() == DialogResult.OK)
                    {
                        key = dlgAuthenticate.key;
                        activationResult = this.AuthenticateKey(0, key, ver);

                        switch (activationResult.code)
                        {
                            case Authentication.ActivationCode.Registered:
                                this.WriteLicensekey(key);
                                return true;
                            case Authentication.ActivationCode.SyntaxError:
                                if (MessageBox.Show(activationResult.message, Application.ProductName, MessageBoxButtons.RetryCancel, MessageBoxIcon.Exclamation) == DialogResult.Retry)
                                {
                                    flag = true;
                                }
                                break;
                            default:
                                MessageBox.Show(activationResult.message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                break;
                        }
                    }
                }
                while (flag);
            }
            else
            {
                activationResult = this.AuthenticateKey(1, key, ver);

                Authentication.ActivationCode code = activationResult.code;
                if (code == Authentication.ActivationCode.Registered)
                {
                    return true;
                }
                MessageBox.Show(activationResult.message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            return false;
        }
        private Authentication.ActivationResult AuthenticateKey(int mode, string key, string ver)
        {
            Authentication.ActivationResult activationResult;
            // For example ver "1.0", key "ABC" and mode 1 give "ver=1.0&key=ABC&mode=1".
            string postData = "ver=" + ver + "&key=" + key + "&mode=" + mode.ToString();
            try
            {
                string text = this._mainform.PostData(this._url, postData, false);
                string text2 = "<ActivationResult>";
                string text3 = "</ActivationResult>";
                int num;
                // The reply is cut to the text between the tags, so
                // "<p><ActivationResult>OK</ActivationResult></p>" becomes "OK". Without the
                // opening tag the whole reply is matched; without the closing tag everything after
                // the opening tag is.
                if ((num = text.IndexOf(text2)) >= 0)
                {
                    text = text.Substring(num + text2.Length);
                    if ((num = text.IndexOf(text3)) >= 0)
                    {
                        text = text.Substring(0, num);
                    }
                }
                switch (text)
                {
                    case "OK":
                        activationResult = new Authentication.ActivationResult(Authentication.ActivationCode.Registered, "");
                        break;
                    case "ERROR1":
                        activationResult = new Authentication.ActivationResult(Authentication.ActivationCode.SeriousError, "ファイルが開けません。");
                        break;
                    case "ERROR2":
                        activationResult = new Authentication.ActivationResult(Authentication.ActivationCode.SyntaxError, "ライセンスキーが登録されていません。");
                        break;
                    case "ERROR3":
                        // The stored key is erased before the result is returned, so a later
                        // ReadLicensekey gets an empty key.
                        this.WriteLicensekey("");
                        activationResult = new Authentication.ActivationResult(Authentication.ActivationCode.SeriousError, "ライセンス認証に失敗しました。");
                        break;
                    case "ERROR4":
                        this.WriteLicensekey("");
                        activationResult = new Authentication.ActivationResult(Authentication.ActivationCode.SeriousError, "アクティベーションに失敗しました。");
                        break;
                    // Any other reply, including an empty one, becomes a SeriousError.
                    default:
                        activationResult = new Authentication.ActivationResult(Authentication.ActivationCode.SeriousError, "リプライが無効です。");
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any exception from PostData or parsing becomes a SeriousError instead of
                // propagating. Frame 0 of a new StackTrace is AuthenticateKey itself, so the
                // message names this method rather than the place the exception was thrown.
                StackTrace stackTrace = new StackTrace();
                activationResult = new Authentication.ActivationResult(Authentication.ActivationCode.SeriousError, ex.Message + "\n" + stackTrace.GetFrame(0).GetMethod().ToString());
            }
            return activationResult;
        }

        /// <summary>
        /// Registered ends activation successfully, SyntaxError lets the prompt offer Retry, and
        /// SeriousError only shows the message.
        /// </summary>
        private enum ActivationCode
        {
            Registered,
            SyntaxError,
            SeriousError
        }

        private class ActivationResult
        {
            public Authentication.ActivationCode code;
            public string message;

            public ActivationResult(Authentication.ActivationCode value1, string value2)
            {
                this.code = value1;
                this.message = value2;
            }
        }
    }
}
