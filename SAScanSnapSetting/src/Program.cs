/*
 * Registers or removes a registry entry that hooks this application into the scanner manager,
 * chosen by the first command-line argument. Main reads that argument, checks whether the
 * manager's App Paths key exists, reads the service name, and then calls EntryScanSnapManager or
 * DeleteScanSnapManager. Both build the same HKLM key name from the service name and the all-user
 * folder suffix. An empty argument means an interactive run, so result messages are shown. When an
 * argument is present, only a removal failure is reported.
 */
using ScanApp.Common;
using ScanApp.IniFile;
using System;
using Microsoft.Win32;
using System.Collections;
using SAScanSnapSetting.Properties;

namespace SAScanSnapSetting
{
    /// <summary>
    /// スキャンスナップ設定モジュールクラス
    /// 
    /// <para>
    /// スキャンスナップ設定モジュールクラス。
    /// </para>
    /// </summary>
    internal class Program
    {
        /// <summary>
        /// メイン処理
        /// 
        /// <para>
        /// スキャンスナップ設定モジュールのメイン処理を行います。
        /// </para>
        /// </summary>
        private static void Main(string[] args)
        {
            //スキャンスナップマネージャモジュールセットアップ管理機能のインストールモードを取得する
            string InstalMode = GetArgumentCommand();

            // レジストリから必要情報取得
            RegistryKey App_Path = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\PfuSsMon.exe", false);
            // When the manager's App Paths key is missing, nothing is written. The error appears
            // only when no argument was passed, so runs with an argument exit silently.
            if (App_Path == null)
            {
                // スキャンスナップマネージャがインストールされていない場合
                if (InstalMode.Equals(""))
                {
                    Message.ErrMessage(ResourceMessages.SCANSNAPSETTING_ERR_NOTINSTALLED);
                }
            }
            else
            {
                // サービス名のレジストリ情報取得
                Service Service = new Service();
                // ServiceName set here feeds the registry key name used for both registration and
                // removal.
                Service.ReadServiceId();

                // Only the exact, case-sensitive string "/UnInstall" removes the entry. Any other
                // value, including "" or "/Install", registers it.
                if (InstalMode != "/UnInstall")
                {
                    if (EntryScanSnapManager(Service.ServiceName) == false)
                    {
                        if (InstalMode.Equals(""))
                        {
                            Message.ErrMessage(string.Format(ResourceMessages.SCANSNAPSETTING_ERR_ENTRY, Environment.NewLine));
                        }
                    }
                    else
                    {
                        // 画像保存先フォルダを登録する
                        SAScanSnapExtension SAScanSnapExtension = new SAScanSnapExtension();
                        FilePath FilePath = new FilePath();
                        // The save folder is set only after the registry registration succeeded.
                        SAScanSnapExtension.SetSaveFolder(FilePath.Scan_Image_Folder);

                        if (InstalMode.Equals(""))
                        {
                            Message.InfoMessage(string.Format(ResourceMessages.SCANSNAPSETTING_INFO_SUCCEEDED, Environment.NewLine));
                        }
                    }
                }
                else  // 登録解除(アンインストール実行)
                {
                    if (DeleteScanSnapManager(Service.ServiceName) == false)
                    {
                        // Unlike the other failures, this message is shown whatever argument was
                        // given.
                        Message.ErrMessage(ResourceMessages.SCANSNAPSETTING_ERR_DELETE);
                    }
                }
                // レジストリ開放
                App_Path.Close();
            }
        }

        /// <summary>
        /// スキャンスナップマネージャのシナリオを登録します。
        /// 
        /// <para>
        /// スキャンスナップマネージャの後連携シナリオを登録します。
        /// </para>
        /// <returns>登録結果</returns>
        /// </summary>
        private static bool EntryScanSnapManager(string ServiceName)
        {
            bool Result = false;
            try
            {
                //拡張プログラムのファイル情報
                FilePath FilePath = new FilePath();

                FilePathUnique FilePathUnique = new FilePathUnique();

                // Example: ServiceName "ABC" with an all-user folder ending in "_E" gives
                // "...\CardScanApp_ABC_E". ServiceName "GRIDYSFA" keeps the bare base name, even
                // if the folder ends in "_E".
                string keyname = "SOFTWARE\\PFU\\ScanSnap Extension\\CardScanApp";
                if (ServiceName != "GRIDYSFA")
                {
                    keyname = keyname + "_" + ServiceName;
                    if (FilePathUnique.ScanApp_AllUser_Folder.EndsWith("_E"))
                    {
                        keyname = keyname + "_E";
                    }
                }
                // 実行コマンド
                WriteRegistry(keyname, null, FilePath.ScanSnap_Extension_File);
                //iniファイル
                WriteRegistry(keyname, "Config", FilePath.ScanSnap_Extension_IniFIle);
                //個人データ保存先（個人データファイル格納フォルダ）
                WriteRegistry(keyname, "Path", FilePathUnique.ScanApp_AllUser_Folder);
                // True only once all three writes finish. An exception in a later write leaves the
                // earlier values in place and returns false.
                Result = true;
            }
            catch
            {
                Result = false;
            }
            return Result;
        }

        /// <summary>
        /// スキャンスナップマネージャのシナリオを削除します。
        /// 
        /// <para>
        /// スキャンスナップマネージャの後連携シナリオを削除します。
        /// </para>
        /// <returns>登録解除結果</returns>
        /// </summary>
        private static bool DeleteScanSnapManager(string ServiceName)
        {
            bool Result = false;
            try
            {
                //拡張プログラムのファイル情報
                FilePath FilePath = new FilePath();
                FilePathUnique FilePathUnique = new FilePathUnique();

                // The key name must be built exactly as in EntryScanSnapManager, or removal would
                // target a different key than the one registered.
                string keyname = "SOFTWARE\\PFU\\ScanSnap Extension\\CardScanApp";
                if (ServiceName != "GRIDYSFA")
                {
                    keyname = keyname + "_" + ServiceName;
                    if (FilePathUnique.ScanApp_AllUser_Folder.EndsWith("_E"))
                    {
                        keyname = keyname + "_E";
                    }
                }
                // 実行コマンドのレジストリキー削除
                Registry.LocalMachine.DeleteSubKey(keyname, false);
                Result = true;
            }
            catch
            {
                Result = false;
            }
            return Result;
        }

        /// <summary>
        /// レジストリ作成
        /// 
        /// <para>
        /// 必要なレジストリを作成する
        /// </para>
        /// </summary>
        private static void WriteRegistry(string key, string name, string value)
        {
            // CreateSubKey opens the key writable if it exists, or creates it with any missing
            // parent keys.
            RegistryKey CreateKey = Registry.LocalMachine.CreateSubKey(key);
            CreateKey.SetValue(name, value);
            CreateKey.Close();
        }

        /// <summary>
        /// 実行引数取得
        /// 
        /// <para>
        /// アプリケーションの起動パラメータを取得します。
        /// </para>
        /// <returns>引数1つ目</returns>
        /// </summary>
        private static string GetArgumentCommand()
        {
            string retParam = "";
            Hashtable hashArg = new Hashtable();
            int index = 0;
            // Element 0 of GetCommandLineArgs is the program itself, so user arguments start at
            // index 1.
            string[] cmds = System.Environment.GetCommandLineArgs();
            foreach (string tmp in cmds)
            {
                hashArg[index] = tmp.Trim();
                index++;
            }
            // After the loop, index equals the argument count minus one. For "app.exe /UnInstall"
            // it is 1, so the trimmed "/UnInstall" is returned.
            index--;
            // 引数が存在する場合
            if (index >= 1)
            {
                // Only the first user argument is used; any further arguments are ignored. With no
                // arguments the result stays "".
                retParam = hashArg[1].ToString();
            }
            return retParam;
        }
    }
}
