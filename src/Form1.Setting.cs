/*
 * Holds the options edited in the settings dialog and saves them with BinaryFormatter as a flat
 * sequence of values rather than a single object graph. Serialize and Deserialize must write and
 * read the same fields in the same order with the same types; a mismatch throws on a cast or at
 * the end of the stream. Copy transfers values into the existing objects instead of replacing
 * them. The current ID and password are looked up by SelectedLogin's position in LoginData.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;

namespace Resale
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Form1 keeps this one instance, and Copy overwrites it field by field.
        /// </summary>
        private Setting setting = new Setting();

        //設定ダイアログで設定されるデータ(<ProductName>.set に保存)
        public class Setting
        {
            //リトライの設定
            public class RetryParam
            {
                public int maximum = 3;         //リトライ回数
                public int interval = 30;       //リトライ間隔(秒)

                /// <summary>
                /// Writes maximum and then interval; Deserialize reads them back in that order.
                /// </summary>
                public void Serialize(FileStream fs, BinaryFormatter formatter)
                {
                    formatter.Serialize(fs, maximum);
                    formatter.Serialize(fs, interval);
                }
                public void Deserialize(FileStream fs, BinaryFormatter formatter)
                {
                    maximum = (int)formatter.Deserialize(fs);
                    interval = (int)formatter.Deserialize(fs);
                }
                public void Copy(RetryParam value)
                {
                    maximum = value.maximum;
                    interval = value.interval;
                }
            }

            // Retry is handed to each worker's WebUtility once (retryparam), so Copy and
            // Deserialize change its values and never replace the object.
            public RetryParam Retry = new RetryParam();
            /// <summary>
            /// Keys are kept in insertion order, which is what SelectedLogin indexes into.
            /// </summary>
            public NameValueCollection LoginData = new NameValueCollection();  //Yahoo JAPAN ID → パスワード
            /// <summary>
            /// -1 means no ID is selected, and the two properties then return "".
            /// </summary>
            public int SelectedLogin = -1;                  //使用中のIDのLoginData内の位置
            public int DefaultResubmit = 0;                 //取り込んだ商品の自動再出品回数(0～3)
            public bool DelCloseOnChangeNew = false;        //新規に変更したら終了分を削除
            public bool DelCloseOnChangeTemplate = false;   //テンプレートに変更したら終了分を削除
            public bool CorrectClosing = true;              //終了日時が7日を超えるときは補正して出品
            public bool DelDisuseImage = false;             //終了時に使われていない画像を削除
            public bool Shutdown = false;                   //コマンドライン実行後にシャットダウン
            public bool DispImageOnStartup = false;         //起動時に画像を表示
            public int ElapsedInterval = 60;                //終了時間の経過確認間隔(秒)
            public int DoccmpTimeout = 30;                  //ページ読み込み完了のタイムアウト(秒)
            public int WaitYDNApi = 1000;                   //Web APIの呼び出し間隔(ミリ秒)
            /// <summary>
            /// Serialized as a whole array, so any number of font names round-trips.
            /// </summary>
            public string[] RTEFont = { DEFAULT_RTEFONT, "ＭＳ ゴシック", "ＭＳ Ｐ明朝", "ＭＳ 明朝", "メイリオ" };   //エディタのフォント
            public string LogFile = "";                     //コマンドラインのログファイル

            //使用中の Yahoo JAPAN ID (未選択なら "")
            public string YahooJapanID
            {
                get
                {
                    // The range check turns -1 or a stale index into "": with two IDs stored,
                    // SelectedLogin 2 gives "".
                    return (SelectedLogin >= 0 && SelectedLogin < LoginData.Count) ? LoginData.GetKey(SelectedLogin) : "";
                }
            }
            //使用中の ID のパスワード
            public string Password
            {
                get
                {
                    // The same range check applies, and the password is returned by position
                    // rather than by key.
                    return (SelectedLogin >= 0 && SelectedLogin < LoginData.Count) ? LoginData.Get(SelectedLogin) : "";
                }
            }

            public void Serialize(FileStream fs, BinaryFormatter formatter)
            {
                Retry.Serialize(fs, formatter);
                // The count is written before the pairs so Deserialize knows how many to read
                // back.
                formatter.Serialize(fs, LoginData.Count);
                for (int i = 0; i < LoginData.Count; i++)
                {
                    formatter.Serialize(fs, LoginData.GetKey(i));
                    formatter.Serialize(fs, LoginData.Get(i));
                }
                // Written after the pairs; Deserialize does not check it against the count, so the
                // properties' range checks cover a bad value.
                formatter.Serialize(fs, SelectedLogin);
                formatter.Serialize(fs, DefaultResubmit);
                formatter.Serialize(fs, DelCloseOnChangeNew);
                formatter.Serialize(fs, DelCloseOnChangeTemplate);
                formatter.Serialize(fs, CorrectClosing);
                formatter.Serialize(fs, DelDisuseImage);
                formatter.Serialize(fs, Shutdown);
                formatter.Serialize(fs, DispImageOnStartup);
                formatter.Serialize(fs, ElapsedInterval);
                formatter.Serialize(fs, DoccmpTimeout);
                formatter.Serialize(fs, WaitYDNApi);
                formatter.Serialize(fs, RTEFont);
                formatter.Serialize(fs, LogFile);
            }
            public void Deserialize(FileStream fs, BinaryFormatter formatter)
            {
                Retry.Deserialize(fs, formatter);
                // Cleared first so the loaded list replaces the current one instead of extending
                // it.
                LoginData.Clear();
                int n = (int)formatter.Deserialize(fs);
                for (int i = 0; i < n; i++)
                {
                    string id = (string)formatter.Deserialize(fs);
                    // Add on a NameValueCollection appends to an existing key, so an ID repeated
                    // in the file would become one entry with its passwords joined by a comma.
                    LoginData.Add(id, (string)formatter.Deserialize(fs));
                }
                SelectedLogin = (int)formatter.Deserialize(fs);
                DefaultResubmit = (int)formatter.Deserialize(fs);
                DelCloseOnChangeNew = (bool)formatter.Deserialize(fs);
                DelCloseOnChangeTemplate = (bool)formatter.Deserialize(fs);
                CorrectClosing = (bool)formatter.Deserialize(fs);
                DelDisuseImage = (bool)formatter.Deserialize(fs);
                Shutdown = (bool)formatter.Deserialize(fs);
                DispImageOnStartup = (bool)formatter.Deserialize(fs);
                ElapsedInterval = (int)formatter.Deserialize(fs);
                DoccmpTimeout = (int)formatter.Deserialize(fs);
                WaitYDNApi = (int)formatter.Deserialize(fs);
                RTEFont = (string[])formatter.Deserialize(fs);
                LogFile = (string)formatter.Deserialize(fs);
            }
            public void Copy(Setting value)
            {
                Retry.Copy(value.Retry);
                LoginData.Clear();
                // After the Clear, this leaves a copy of the source's ID and password pairs in the
                // same order.
                LoginData.Add(value.LoginData);
                SelectedLogin = value.SelectedLogin;
                DefaultResubmit = value.DefaultResubmit;
                DelCloseOnChangeNew = value.DelCloseOnChangeNew;
                DelCloseOnChangeTemplate = value.DelCloseOnChangeTemplate;
                CorrectClosing = value.CorrectClosing;
                DelDisuseImage = value.DelDisuseImage;
                Shutdown = value.Shutdown;
                DispImageOnStartup = value.DispImageOnStartup;
                ElapsedInterval = value.ElapsedInterval;
                DoccmpTimeout = value.DoccmpTimeout;
                WaitYDNApi = value.WaitYDNApi;
                // Cloned so that later edits to the source's array do not change this one.
                RTEFont = (string[])value.RTEFont.Clone();
                LogFile = value.LogFile;
            }
        }
    }
}
