/*
 * Moves the images a scan session leaves in the scan image folder into the card folders, renaming
 * each to a timestamp plus a four-digit card number that continues from the highest number already
 * there. ScanStart reads the first ini file found in that folder for the duplex flag and the
 * numbered file list. It sorts the existing jpg files with Main.FileNoComparer to find where
 * numbering resumes, then moves the files and stores the last number on a Scanner instance. Any
 * exception is shown, logged and makes the method return false.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using ScanApp.Common;
using ScanApp.IniFile;
using ScanApp.DataClass;

namespace ScanApp
{
	public class ScanSnap
	{
		#region 宣言部

		//エラーMSG
		public string ErrMessage { get; private set; }

		//ScanSnapExtension.iniファイル
		private SAScanSnapExtension myScanSnapExtIni = new SAScanSnapExtension();
		private Scanner myScanner = new Scanner();


		#endregion

		public ScanSnap(SAScanSnapExtension setScanSnapExtIni)
		{
			// Replaces the default ini object created at the field declaration.
			myScanSnapExtIni = setScanSnapExtIni;
		}

		public Boolean ScanStart()
		{
			bool ret = false;

			try
			{
				//現在のカード番号の取得
				int m = 0;
				//カードフォルダの読込
				// ScanSnap Img FolderからINIファイルを探す。
				FilePath myPath = new FilePath();
				string iniFilePath = string.Empty;
				string[] iniFiles = System.IO.Directory.GetFiles(myPath.Scan_Image_Folder, "*.ini");
				// Only the first path GetFiles returns is kept; with no ini file, iniFilePath
				// stays empty, nothing is moved and false is returned.
				foreach (string iniFile in iniFiles)
				{
					iniFilePath = iniFile;
					break;
				}

				// INIファイルがあれば、処理を始める。
				if (!iniFilePath.Equals(string.Empty))
				{
					int m_current = 0;
					string _imgFolder = "";

					//Mode 0:Simplex 1:Duplex
					int mode = IniFileUtils.GetValueInt("SCAN", "Duplex", iniFilePath);

					//Duplex Mode
					if (mode == 1)
					{
						//Cards Omoteフォルダ
						_imgFolder = myPath.Scan_Cards_Omote_Folder;
					}
					else
					{
						_imgFolder = myPath.Scan_Cards_Folder;
					}


					//表、裏対応のフォルダの現在行の取得
					string[] files = System.IO.Directory.GetFiles(_imgFolder, "*.jpg", SearchOption.TopDirectoryOnly);
					if (files.Length != 0)
					{
						//ソート
						System.Collections.IComparer fileComparer = new Main.FileNoComparer();
						Array.Sort(files, fileComparer);

						// A name such as "20240101120000_0007" splits on '_' into the timestamp
						// and "0007", so m_current becomes 7 and the next card is numbered 0008.
						string[] latestFile = Path.GetFileNameWithoutExtension(files[files.Length - 1]).Split('_');
						m_current = int.Parse(latestFile[1]);
					}
					m = m_current;

					//ScanSnap Img Folderからファイルを移動する
					int fileCnt = IniFileUtils.GetValueInt("FILES", "FileCount", iniFilePath);
					// Sized fileCnt + 1 so entries are indexed from 1 like the File1, File2 keys;
					// slot 0 stays null and every loop starts at 1.
					String[] imgFiles = new String[fileCnt + 1];
					for (int i = 1; i <= fileCnt; i++)
					{

						string key = "File" + i.ToString();
						imgFiles[i] = IniFileUtils.GetValueString("FILES", key, string.Empty, iniFilePath);
					}

					//ファイル移動
					var nowStr = DateTime.Now;
					string YmdHisStr = string.Format("{0:0000}{1:00}{2:00}{3:00}{4:00}{5:00}", nowStr.Year, nowStr.Month, nowStr.Day, nowStr.Hour, nowStr.Minute, nowStr.Second);


					if (mode == 1)
					{
						for (int i = 1; i < imgFiles.Length; i++)
						{
							// Odd entries are fronts and take a new number; the following even
							// entry is the back and reuses it, so File1 goes to Omote as _0008 and
							// File2 to Ura as _0008.
							if (i % 2 == 1)
							{
								m++;
								string movepath = myPath.Scan_Cards_Omote_Folder +
								 "\\" + YmdHisStr + "_" +
								 string.Format("{0:0000}", m) + ".jpg";

								File.Move(imgFiles[i], movepath);

							}
							else
							{
								string movepath = myPath.Scan_Cards_Ura_Folder +
	   							 "\\" + YmdHisStr + "_" +
	   							 string.Format("{0:0000}", m) + ".jpg";

								File.Move(imgFiles[i], movepath);


							}

						}
						ret = true;
					}
					else
					{
						for (int i = 1; i < imgFiles.Length; i++)
						{
							// In simplex mode every file takes its own new number.
							m++;

							string movepath = myPath.Scan_Cards_Folder +
							 "\\" + YmdHisStr + "_" +
							 string.Format("{0:0000}", m) + ".jpg";

							File.Move(imgFiles[i], movepath);
						}

						ret = true;
					}

					//scanから名刺読込用のアプリケーションを呼出に合わせて最新番号を更新する。
					myScanner.CardSeqLatest = m;

				}

			}

			catch (Exception ex)
			{
				string msg = string.Empty;
				msg = ex.Message + Environment.NewLine;
				msg += ex.StackTrace;

				System.Windows.MessageBox.Show(ex.Message);


				ScanApp.Common.Message.WriteLog("ScanSnap - ScanStart" + Environment.NewLine + ex.Message,"ERR");
				// Files moved before the exception stay moved even though false is returned.
				ret = false;


			}


			return ret;
		}
	}
}
