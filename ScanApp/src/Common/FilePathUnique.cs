/*
 * Builds two CardScanApp folder paths once, at construction: one under Program Files and one under
 * the current user's application data. Callers can read them but not change them.
 */
using System;

namespace ScanApp.Common
{
    public class FilePathUnique
    {
        public string ScanApp_AllUser_Folder
        {
            get;
            private set;
        }
        public string ScanApp_User_Folder
        {
            get;
            private set;
        }
        public FilePathUnique()
        {
            // Joins each path with a literal backslash, not Path.Combine, so both paths use
            // Windows separators.
            ScanApp_AllUser_Folder = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + "\\CardScanApp";
            ScanApp_User_Folder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\CardScanApp";
        }
    }
}
