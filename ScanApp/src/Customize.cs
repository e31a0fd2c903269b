/*
 * Validates a list name made of a company ID and a password separated by commas or spaces.
 * checkListName splits the input and writes the first token to CompanyID on the shared
 * IniFile.ScanApp object before any check runs. It then requires the ID to be all digits, to end
 * in the check digit from calcCheckDigit, and the password to match a short SHA-256 hex prefix
 * derived from the ID alone. Each failure shows an error message and returns false.
 */
using ScanApp.IniFile;
using ScanApp.Common;
using ScanApp.Properties;
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Windows;

namespace ScanApp
{
    internal class Customize
    {
        /// <summary>
        /// The constructor replaces this default with the caller's instance, so CompanyID writes
        /// reach that shared object.
        /// </summary>
        private IniFile.ScanApp myScanAppIni = new IniFile.ScanApp();

        public Customize(IniFile.ScanApp setScanAppIni)
        {
            myScanAppIni = setScanAppIni;
        }

        public bool checkListName(string ListName)
        {
            bool bReturn = false;

            if (ListName.Length == 0)
            {
                string message = string.Format(ResourceMsgCustomize.MAIN_ERR_LISTNAME_BLANK);
                Message.ErrMessage(message);
                return bReturn;
            }

            string[] strArray = { ",", " " };
            // Empty entries are dropped, so "123, abc" still yields two tokens. Any tokens after
            // the second are ignored.
            string[] slipArray = ListName.Split(strArray, StringSplitOptions.RemoveEmptyEntries);

            if (slipArray.Length < 2)
            {
                string message = string.Format(ResourceMsgCustomize.MAIN_ERR_LISTNAME_INSUFFICIENT, Environment.NewLine);
                Message.ErrMessage(message);
                return bReturn;
            }

            string corpid = slipArray[0].Trim();
            string password = slipArray[1].Trim();

            // This is written before validation, so a rejected ID is still left in CompanyID.
            myScanAppIni.CompanyID = corpid;

            int val = 0;

            // NumberStyles.None accepts only decimal digits, with no sign or whitespace. Values
            // above Int32.MaxValue fail, so checkCorpId can safely parse each character.
            if (!Int32.TryParse(corpid, NumberStyles.None, CultureInfo.InvariantCulture, out val))
            {
                string message = string.Format(ResourceMsgCustomize.MAIN_ERR_LISTNAME_INVALID, Environment.NewLine);
                Message.ErrMessage(message);
                return bReturn;
            }

            if (!checkCorpId(corpid))
            {
                string message = string.Format(ResourceMsgCustomize.MAIN_ERR_LISTNAME_INVALID, Environment.NewLine);
                Message.ErrMessage(message);
                return bReturn;
            }

            if (!checkPassword(corpid, password))
            {
                string message = string.Format(ResourceMsgCustomize.MAIN_ERR_LISTNAME_INVALID, Environment.NewLine);
                Message.ErrMessage(message);
                return bReturn;
            }

            bReturn = true;

            return bReturn;
        }

        private bool checkCorpId(string CorpId)
        {
            bool r = false;

            // The last digit is the check digit. For a one-digit ID the base is empty, and
            // calcCheckDigit returns 0.
            string base_corpid = CorpId.Substring(0, CorpId.Length - 1);
            int corpidCheckDigit = int.Parse(CorpId.Substring(CorpId.Length - 1, 1));
            int calcRes = calcCheckDigit(base_corpid);

            if (corpidCheckDigit == calcRes)
            {
                r = true;
            }

            return r;
        }

        private int calcCheckDigit(string digit)
        {
            char[] cDigit = digit.ToCharArray();
            int iEvenSum = 0;
            int iOddSum = 0;

            for (int i = 0; i < cDigit.Length; i++)
            {
                // Positions are counted from 1, and digits at even positions are weighted by 3.
                // For "12": 1 + 2*3 = 7, 10 - 7 = 3, so "123" passes.
                if ((i + 1) % 2 == 0)
                {
                    iOddSum += int.Parse(cDigit[i].ToString());
                }
                else
                {
                    iEvenSum += int.Parse(cDigit[i].ToString());
                }
            }

            string strSum = (iOddSum * 3 + iEvenSum).ToString();
            strSum = strSum.Substring(strSum.Length - 1, 1);
            int val = 10 - int.Parse(strSum);

            // A sum ending in 0 gives 10 here, which maps to check digit 0.
            if (val == 10)
            {
                val = 0;
            }
            return val;
        }

        private bool checkPassword(string CorpId, string Password)
        {
            bool r = false;

            string passwordHash = createHashPassword(CorpId);
            // The entered password is not hashed. It must exactly equal the lowercase hex prefix
            // computed from the ID.
            if (passwordHash == Password)
            {
                r = true;
            }

            return r;
        }

        private string createHashPassword(string CorpId)
        {
            string salt = "YOUR_SALT_HERE";
            string ptspr = "";
            string s = ptspr + CorpId + salt;
            byte[] data = Encoding.UTF8.GetBytes(s);
            SHA256CryptoServiceProvider sha256 = new SHA256CryptoServiceProvider();
            byte[] hash = sha256.ComputeHash(data);
            sha256.Clear();

            StringBuilder sb = new StringBuilder();
            foreach (byte bit in hash)
            {
                sb.Append(bit.ToString("x2"));
            }

            // The 32-byte hash gives 64 lowercase hex characters, and only the first eight are
            // kept.
            string r = sb.ToString().Substring(0, 8);

            return r;
        }
    }
}
