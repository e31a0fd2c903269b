/*
 * Holds the product name, the same string as ConstData's product name head.
 */
namespace ScanApp.Common
{
    public static class ConstDataUnique
    {
        public static class ProgramName                              // アプリケーション名
        {
            public const string SCANAPP_PRODUCT_NAME = "CardScanApp";  // CardScanApp
        }
    }
}
