/*
 * Holds one byte array, XOR-decoded once when the class is first used, and hands out strings cut
 * from it as UTF-16 little-endian slices. The decoding key is the public key of the executing
 * assembly, so the decoded bytes depend on that key. Every accessor passes an even byte offset and
 * an even byte count, so each slice starts on a character boundary and yields count/2 characters.
 * Several slices nest inside or extend others, so one stored run can serve more than one string.
 * Nothing is cached, and each call builds a new string.
 */
namespace App.Controls
{
    using System.Reflection;
    using System.Text;

    internal sealed class StringTable
    {
        /// <summary>
        /// XorDecrypt rewrites the literal array in place and returns that same instance, so from
        /// first use onward this field holds decoded bytes. Static initializers run in textual
        /// order, but XorDecrypt does not read TextEncoding, so that order has no effect here.
        /// </summary>
        internal static byte[] EncryptedData = XorDecrypt(new byte[] { 
            84, 36, 111, 0, 112, 128, 97, 0, 248, 0, 80, 0, 103, 2, 103, 0, 
            101, 36, 78, 0, 61, 83, 9, 49, 121, 4, 112, 0, 100, 0, 115, 0, 
            108, 36, 105, 0, 106, 128, 107, 0, 192, 0, 97, 0, 116, 2, 103, 0, 
            101, 36, 116, 0, 110, 83, 40, 49, 110, 4, 112, 0, 116, 0, 117, 0, 
            114, 230, 79, 243, 16, 53, 241, 225, 236, 15, 183, 149, 180, 228, 9, 200, 
            157, 37, 41, 42, 94, 60, 65, 130, 13, 96, 96, 221, 221, 7, 207, 251, 
            55, 230, 6, 243, 78, 53, 213, 225, 241, 15, 254, 149, 140, 228, 1, 200, 
            158, 37, 40, 42, 117, 60, 64, 130, 10, 96, 48, 221, 255, 7, 205, 251, 
            108, 36, 117, 0, 105, 128, 110, 0, 218, 0, 117, 0, 107, 2, 98, 0, 
            101, 36, 114, 0, 28, 83, 36, 49, 120, 4, 116, 0, 33, 0, 63, 0, 
            62, 36, 67, 0, 113, 128, 114, 0, 230, 0, 101, 0, 104, 2, 116, 0, 
            80, 36, 97, 0, 53, 83, 36, 49, 60, 4, 73, 0, 79, 0, 81, 0, 
            7, 230, 111, 243, 73, 53, 245, 225, 240, 15, 250, 149, 185, 228, 93, 200, 
            219, 37, 62, 42, 78, 60, 77, 130, 64, 96, 103, 221, 200, 7, 128, 251, 
            1, 230, 84, 243, 27, 53, 245, 225, 205, 15, 227, 149, 174, 228, 5, 200, 
            154, 37, 57, 42, 82, 60, 64, 130, 67, 96, 47, 182, 196, 55, 130, 251, 
            62, 36, 62, 0, 56, 128, 84, 0, 208, 0, 62, 0, 32, 2, 110, 0, 
            98, 36, 115, 0, 34, 83, 122, 49, 60, 4, 47, 0, 85, 0, 69, 0, 
            62, 36, 41, 0, 77, 128, 109, 0, 245, 0, 103, 0, 99, 2, 70, 0, 
            105, 36, 108, 0, 55, 83, 4, 49, 120, 4, 116, 0, 100, 0, 111, 0, 
            33, 230, 82, 243, 6, 53, 239, 225, 181, 15, 222, 149, 142, 228, 94, 200, 
            197, 37, 98, 42, 111, 60, 125, 130, 19, 96, 90, 221, 211, 7, 214, 251, 
            51, 230, 87, 243, 32, 53, 236, 225, 232, 15, 237, 149, 185, 228, 46, 200, 
            150, 37, 17, 42, 89, 60, 70, 130, 67, 96, 82, 221, 242, 7, 199, 251, 
            119, 36, 116, 0, 107, 128, 110, 0, 241, 0, 46, 0, 79, 2, 109, 0, 
            97, 36, 103, 0, 55, 83, 10, 49, 105, 4, 116, 0, 47, 0, 71, 0, 
            105, 36, 108, 0, 97, 128, 46, 0, 240, 0, 108, 0, 106, 2, 84, 0, 
            101, 36, 120, 0, 38, 83, 30, 49, 83, 4, 104, 0, 110, 0, 118, 0, 
            27, 230, 86, 243, 8, 53, 230, 225, 236, 15, 200, 149, 185, 228, 22, 200, 
            156, 37, 33, 42, 108, 60, 70, 130, 73, 96, 122, 221, 212, 7, 246, 251, 
            55, 230, 67, 243, 29, 53, 222, 225, 204, 15, 252, 149, 185, 228, 14, 200, 
            141, 37, 41, 42, 84, 60, 76, 130, 88, 96, 99, 221, 217, 7, 204, 251, 
            116, 36, 46, 0, 98, 128, 111, 0, 230, 0, 109, 0, 117, 2, 91, 0, 
            48, 36, 93, 0, 124, 83, 21, 49, 120, 4, 116, 0, 81, 0, 96, 0, 
            103, 36, 101, 0, 74, 128, 111, 0, 186, 0, 118, 0, 103, 2, 108, 0, 
            117, 36, 101, 0, 114, 83, 124, 49, 32, 4, 43, 0, 33, 0, 33, 0, 
            34, 230, 90, 243, 14, 53, 228, 225, 231, 15, 229, 149, 214, 228, 27, 200, 
            243, 37, 7, 42, 90, 60, 89, 130, 76, 96, 93, 221, 223, 7, 208, 251, 
            59, 230, 75, 243, 29, 53, 187, 225, 206, 15, 229, 149, 136, 228, 15, 200, 
            169, 37, 44, 42, 92, 60, 74, 130, 5, 96, 46, 221, 235, 7, 203, 251, 
            100, 36, 116, 0, 108, 128, 61, 0, 192, 0, 104, 0, 115, 2, 109, 0, 
            98, 36, 110, 0, 51, 83, 40, 49, 108, 4, 73, 0, 108, 0, 96, 0, 
            103, 36, 101, 0, 64, 128, 105, 0, 230, 0, 101, 0, 101, 2, 116, 0, 
            111, 36, 114, 0, 43, 83, 12, 49, 111, 4, 100, 0, 100, 0, 61, 0, 
            110, 230, 27, 243, 57, 53, 243, 225, 236, 15, 252, 149, 149, 228, 13, 200, 
            152, 37, 42, 42, 94, 60, 109, 130, 72, 96, 120, 221, 217, 7, 206, 251, 
            22, 230, 94, 243, 25, 53, 245, 225, 225, 15, 200, 149, 145, 228, 48, 200, 
            194, 37, 7, 42, 107, 60, 104, 130, 22, 96, 90, 221, 245, 7, 228, 251, 
            59, 36, 80, 0, 74, 128, 71, 0, 175, 0, 71, 0, 79, 2, 70, 0, 
            59, 36, 87, 0, 31, 83, 7, 49, 59, 4, 69, 0, 76, 0, 71, 0, 
            59, 36, 73, 0, 71, 128, 79, 0, 175, 0, 80, 0, 69, 2, 88, 0, 
            59, 36, 70, 0, 2, 83, 25, 49, 59, 4, 74, 0, 81, 0, 51, 0, 
            105, 230, 113, 243, 57, 53, 194, 225, 178, 15, 192, 149, 238, 228, 43, 200, 
            194, 37, 9, 42, 99, 60, 105, 130, 22, 96, 93, 221, 234, 7, 229, 251, 
            105, 230, 107, 243, 91, 53, 176, 225, 178, 15, 217, 149, 154, 228, 35, 200, 
            197, 37, 113, 42, 27, 60, 98, 208, 85, 80, 72, 221, 213, 7, 206, 251, 
            101, 36, 78, 0, 101, 128, 109, 0, 241, 0, 32, 0, 69, 2, 101, 0, 
            108, 36, 108, 0, 2, 83, 32, 49, 100, 4, 100, 0, 104, 0, 111, 0, 
            103, 36, 61, 0, 41, 128, 67, 0, 251, 0, 110, 0, 96, 2, 105, 0, 
            103, 36, 70, 0, 59, 83, 45, 49, 101, 4, 68, 0, 96, 0, 117, 0, 
            51, 230, 95, 243, 89, 53, 181, 225, 181, 15, 165, 149, 157, 228, 94, 200, 
            159, 37, 56, 42, 85, 60, 76, 130, 89, 96, 103, 221, 211, 7, 204, 251, 
            114, 230, 124, 243, 6, 53, 213, 225, 230, 15, 218, 149, 189, 228, 7, 200, 
            156, 37, 101, 42, 75, 60, 78, 130, 74, 96, 107, 221, 210, 7, 205, 251, 
            41, 36, 10, 0, 46, 128, 46, 0, 210, 0, 105, 0, 106, 2, 101, 0, 
            78, 36, 97, 0, 63, 83, 36, 49, 84, 4, 101, 0, 121, 0, 117, 0, 
            46, 36, 120, 0, 105, 128, 108, 0, 196, 0, 97, 0, 97, 2, 101, 0, 
            79, 36, 102, 0, 31, 83, 52, 49, 108, 4, 116, 0, 104, 0, 81, 0, 
            51, 230, 92, 243, 12, 53, 200, 225, 228, 15, 235, 149, 187, 228, 5, 200, 
            191, 37, 36, 42, 87, 60, 74, 130, 99, 96, 111, 221, 209, 7, 199, 251, 
            1, 230, 94, 243, 29, 53, 213, 225, 236, 15, 242, 149, 168, 228, 66, 200, 
            199, 37, 113, 42, 72, 60, 76, 130, 95, 96, 103, 221, 204, 7, 214, 251, 
            62, 36, 10, 0, 81, 128, 82, 0, 216, 0, 46, 0, 126, 2, 109, 0, 
            108, 36, 60, 0, 125, 83, 50, 49, 99, 4, 114, 0, 104, 0, 113, 0, 
            116, 36, 62, 0, 14, 128, 83, 0, 252, 0, 111, 0, 113, 2, 70, 0, 
            105, 36, 108, 0, 55, 83, 15, 49, 97, 4, 109, 0, 100, 0, 82, 0, 
            58, 230, 84, 243, 30, 53, 199, 225, 224, 15, 230, 149, 185, 228, 46, 200, 
            152, 37, 32, 42, 94, 60, 123, 130, 72, 96, 118, 221, 200, 7, 130, 251, 
            26, 230, 94, 243, 0, 53, 230, 225, 225, 15, 254, 149, 225, 228, 29, 200, 
            243, 37, 8, 42, 85, 60, 78, 130, 79, 96, 98, 221, 217, 7, 234, 251, 
            121, 36, 112, 0, 97, 128, 114, 0, 216, 0, 105, 0, 104, 2, 107, 0, 
            60, 36, 65, 0, 114, 83, 41, 49, 114, 4, 101, 0, 103, 0, 60, 0, 
            34, 36, 67, 0, 107, 128, 110, 0, 242, 0, 105, 0, 97, 2, 46, 0, 
            120, 36, 109, 0, 62, 83, 97, 49, 47, 4, 62, 0, 72, 0, 108, 0, 
            51, 230, 92, 243, 12, 53, 201, 225, 236, 15, 227, 149, 187, 228, 8, 200, 
            141, 37, 7, 42, 122, 60, 127, 130, 108, 96, 64, 221, 249, 7, 241, 251, 
            23, 230, 17, 243, 71, 53, 235, 225, 249, 15, 237, 149, 153, 228, 14, 200, 
            152, 37, 47, 42, 87, 60, 74, 130, 96, 96, 123, 221, 208, 7, 214, 251, 
            105, 36, 80, 0, 101, 128, 103, 0, 241, 0, 73, 0, 107, 2, 97, 0, 
            103, 36, 101, 0, 26, 83, 56, 49, 112, 4, 101, 0, 115, 0, 77, 0, 
            105, 36, 110, 0, 111, 128, 85, 0, 198, 0, 76, 0, 64, 2, 105, 0, 
            108, 36, 101, 0, 24, 83, 32, 49, 112, 4, 97, 0, 111, 0, 100, 0, 
            33, 230, 94, 243, 73, 53, 247, 225, 232, 15, 230, 149, 169, 228, 5, 200, 
            196, 37, 111, 42, 117, 60, 64, 130, 67, 96, 107, 221, 245, 7, 207, 251, 
            51, 230, 92, 243, 12, 53, 214, 225, 224, 15, 238, 149, 168, 228, 8, 200, 
            181, 37, 36, 42, 88, 60, 74, 130, 67, 96, 125, 221, 217, 7, 233, 251, 
            101, 36, 121, 0, 36, 128, 105, 0, 240, 0, 61, 0, 36, 2, 69, 0, 
            110, 36, 97, 0, 48, 83, 45, 49, 101, 4, 80, 0, 96, 0, 102, 0, 
            105, 36, 110, 0, 99, 128, 78, 0, 251, 0, 116, 0, 85, 2, 101, 0, 
            116, 36, 100, 0, 61, 83, 34, 49, 117, 4, 109, 0, 100, 0, 111, 0, 
            38, 230, 21, 243, 15, 53, 238, 225, 251, 15, 231, 149, 175, 228, 59, 200, 
            201, 37, 16, 42, 21, 60, 92, 130, 88, 96, 108, 221, 209, 7, 203, 251, 
            38, 230, 19, 243, 64, 53, 139, 225, 200, 15, 248, 149, 181, 228, 1, 200, 
            149, 37, 113, 42, 111, 60, 78, 130, 79, 96, 98, 221, 217, 7, 130, 251, 
            98, 36, 111, 0, 118, 128, 100, 0, 241, 0, 114, 0, 59, 2, 49, 0, 
            32, 36, 67, 0, 55, 83, 45, 49, 108, 4, 83, 0, 113, 0, 96, 0, 
            99, 36, 105, 0, 106, 128, 103, 0, 169, 0, 82, 0, 105, 2, 119, 0, 
            78, 36, 117, 0, 63, 83, 35, 49, 101, 4, 114, 0, 33, 0, 111, 0, 
            51, 230, 86, 243, 12, 53, 188, 225, 171, 15, 222, 149, 174, 228, 9, 200, 
            152, 37, 33, 42, 7, 60, 0, 130, 121, 96, 111, 221, 222, 7, 206, 251, 
            55, 230, 5, 243, 44, 53, 243, 225, 251, 15, 229, 149, 174, 228, 51, 200, 
            141, 37, 44, 42, 79, 60, 90, 130, 94, 96 });
        /// <summary>
        /// Encoding.Unicode is UTF-16 little-endian with two bytes per character, so a 40-byte
        /// slice becomes 20 characters.
        /// </summary>
        internal static Encoding TextEncoding = Encoding.Unicode;

        /// <summary>
        /// Returns 20 characters starting at byte 184. Bytes 208..209 are the same slice
        /// ButtonSeparator reads, so that separator is the thirteenth character of this string.
        /// </summary>
        internal static string ButtonOpenTag()
        {
            return TextEncoding.GetString(EncryptedData, 184, 40);
        }

        /// <summary>
        /// Seven characters at byte 1724; the slice ends exactly where LookupStringBt begins at
        /// 1738.
        /// </summary>
        internal static string ButtonNameAttr()
        {
            return TextEncoding.GetString(EncryptedData, 1724, 14);
        }

        /// <summary>
        /// One character read from inside the ButtonOpenTag slice; HyperButton writes it after each
        /// of the three values it emits in button mode.
        /// </summary>
        internal static string ButtonSeparator()
        {
            return TextEncoding.GetString(EncryptedData, 208, 2);
        }

        /// <summary>
        /// Five characters at 1540, ending where LookupStringUpperMu starts at 1550.
        /// </summary>
        internal static string ButtonValueAttr()
        {
            return TextEncoding.GetString(EncryptedData, 1540, 10);
        }

        /// <summary>
        /// Eight characters at 1476; HyperButton places Text_Show directly after it.
        /// </summary>
        internal static string ButtonTextAttr()
        {
            return TextEncoding.GetString(EncryptedData, 1476, 16);
        }

        /// <summary>
        /// Three characters at 1334, right after LookupStringLowerIotaTonos (1314..1333) and right
        /// before LookupStringUpperEpsilon at 1340.
        /// </summary>
        internal static string ButtonCloseTag()
        {
            return TextEncoding.GetString(EncryptedData, 1334, 6);
        }

        /// <summary>
        /// Nine characters at 1296; HyperButton follows it with the postback URL from
        /// GetPostBackClientHyperlink.
        /// </summary>
        internal static string LinkOpenTag()
        {
            return TextEncoding.GetString(EncryptedData, 1296, 18);
        }

        /// <summary>
        /// Two characters at 1134, written between the postback URL and Text_Show in hyperlink
        /// mode.
        /// </summary>
        internal static string LinkSeparator()
        {
            return TextEncoding.GetString(EncryptedData, 1134, 4);
        }

        /// <summary>
        /// Four characters at 968, written after Text_Show to finish hyperlink output.
        /// </summary>
        internal static string LinkCloseTag()
        {
            return TextEncoding.GetString(EncryptedData, 968, 8);
        }

        /// <summary>
        /// Ten characters at 478. The Text_Event property and RaisePostBackEvent both use it as the
        /// ViewState key, so the two must keep calling this one accessor to see the same entry.
        /// </summary>
        internal static string TextEventKey()
        {
            return TextEncoding.GetString(EncryptedData, 478, 20);
        }

        /// <summary>
        /// Six characters at 136, which are the last six characters of the LookupStringUpperBeta
        /// slice (124..147).
        /// </summary>
        internal static string NumberKey()
        {
            return TextEncoding.GetString(EncryptedData, 136, 12);
        }

        /// <summary>
        /// Nine characters at 430, starting right where the 370..429 run covered by
        /// LookupStringOrdinal ends.
        /// </summary>
        internal static string TextShowKey()
        {
            return TextEncoding.GetString(EncryptedData, 430, 18);
        }

        /// <summary>
        /// Four characters at 694, beginning where LookupStringLowerIotaDialytikaTonos ends;
        /// HyperButton uses it as the ViewState key for Mode.
        /// </summary>
        internal static string ModeKey()
        {
            return TextEncoding.GetString(EncryptedData, 694, 8);
        }

        /// <summary>
        /// One character at 370, which is also the first character of both LookupStringBr and
        /// LookupStringOrdinal.
        /// </summary>
        internal static string LookupStringBi()
        {
            return TextEncoding.GetString(EncryptedData, 370, 2);
        }

        /// <summary>
        /// Ten characters at 934; LookupStringBk reads 14 characters from the same offset, so this
        /// string is Bk's first ten.
        /// </summary>
        internal static string LookupStringBj()
        {
            return TextEncoding.GetString(EncryptedData, 934, 20);
        }

        /// <summary>
        /// Fourteen characters at 934: LookupStringBj plus bytes 954..961, ending where
        /// LookupStringUpperEtaTonos starts.
        /// </summary>
        internal static string LookupStringBk()
        {
            return TextEncoding.GetString(EncryptedData, 934, 28);
        }

        /// <summary>
        /// Twelve characters at 346, ending at byte 370 where LookupStringOrdinal begins.
        /// </summary>
        internal static string LookupStringBl()
        {
            return TextEncoding.GetString(EncryptedData, 346, 24);
        }

        /// <summary>
        /// Five characters at 468, the last five of both LookupStringBo and LookupStringUpperIota,
        /// since all three end at byte 478.
        /// </summary>
        internal static string LookupStringBm()
        {
            return TextEncoding.GetString(EncryptedData, 468, 10);
        }

        /// <summary>
        /// Six characters at 1248, sitting one character into LookupStringLowerZeta (1246..1261).
        /// </summary>
        internal static string LookupStringMu()
        {
            return TextEncoding.GetString(EncryptedData, 1248, 12);
        }

        /// <summary>
        /// Ten characters at 726, the last ten of LookupStringUpperTheta (716..745).
        /// </summary>
        internal static string LookupStringBn()
        {
            return TextEncoding.GetString(EncryptedData, 726, 20);
        }

        /// <summary>
        /// Ten characters at 458, the last ten of LookupStringUpperIota (448..477).
        /// </summary>
        internal static string LookupStringBo()
        {
            return TextEncoding.GetString(EncryptedData, 458, 20);
        }

        internal static string LookupStringBp()
        {
            return TextEncoding.GetString(EncryptedData, 1388, 40);
        }

        /// <summary>
        /// 25 characters at 380, the tail of LookupStringOrdinal. Bytes 378..379 lie between this
        /// slice and the end of LookupStringBr and belong only to Ordinal.
        /// </summary>
        internal static string LookupStringBq()
        {
            return TextEncoding.GetString(EncryptedData, 380, 50);
        }

        /// <summary>
        /// Thirty characters spanning bytes 370..429. Its start matches LookupStringBi and
        /// LookupStringBr, and its end matches LookupStringBq.
        /// </summary>
        internal static string LookupStringOrdinal()
        {
            return TextEncoding.GetString(EncryptedData, 370, 60);
        }

        /// <summary>
        /// Four characters at 370, the first four of LookupStringOrdinal.
        /// </summary>
        internal static string LookupStringBr()
        {
            return TextEncoding.GetString(EncryptedData, 370, 8);
        }

        /// <summary>
        /// Two characters at 1028, between LookupStringUpperPhi (ending at 1027) and
        /// LookupStringLowerAlpha (starting at 1032).
        /// </summary>
        internal static string LookupStringBs()
        {
            return TextEncoding.GetString(EncryptedData, 1028, 4);
        }

        internal static string LookupStringBt()
        {
            return TextEncoding.GetString(EncryptedData, 1738, 10);
        }

        internal static string LookupStringBu()
        {
            return TextEncoding.GetString(EncryptedData, 1640, 10);
        }

        /// <summary>
        /// One character at 932, immediately before the 934 start shared by LookupStringBj and
        /// LookupStringBk.
        /// </summary>
        internal static string LookupStringBv()
        {
            return TextEncoding.GetString(EncryptedData, 932, 2);
        }

        /// <summary>
        /// Four characters at 1380, the last four of LookupStringLowerEtaTonos (1378..1387).
        /// </summary>
        internal static string LookupStringUpperEpsilonTonos()
        {
            return TextEncoding.GetString(EncryptedData, 1380, 8);
        }

        /// <summary>
        /// Three characters at 962, starting right after the 28 bytes of LookupStringBk.
        /// </summary>
        internal static string LookupStringUpperEtaTonos()
        {
            return TextEncoding.GetString(EncryptedData, 962, 6);
        }

        internal static string LookupStringUpperIotaTonos()
        {
            return TextEncoding.GetString(EncryptedData, 1764, 22);
        }

        internal static string LookupStringUpperOmicronTonos()
        {
            return TextEncoding.GetString(EncryptedData, 1428, 32);
        }

        internal static string LookupStringUpperUpsilonTonos()
        {
            return TextEncoding.GetString(EncryptedData, 1214, 32);
        }

        internal static string LookupStringUpperOmegaTonos()
        {
            return TextEncoding.GetString(EncryptedData, 666, 28);
        }

        /// <summary>
        /// 23 characters spanning bytes 648..693. LookupStringUpperOmegaTonos reads 666..693, which
        /// is this string from its tenth character on, since (666 - 648) / 2 = 9.
        /// </summary>
        internal static string LookupStringLowerIotaDialytikaTonos()
        {
            return TextEncoding.GetString(EncryptedData, 648, 46);
        }

        internal static string LookupStringUpperAlpha()
        {
            return TextEncoding.GetString(EncryptedData, 292, 36);
        }

        /// <summary>
        /// Twelve characters at 124; its last six are the NumberKey slice.
        /// </summary>
        internal static string LookupStringUpperBeta()
        {
            return TextEncoding.GetString(EncryptedData, 124, 24);
        }

        internal static string LookupStringUpperGamma()
        {
            return TextEncoding.GetString(EncryptedData, 1706, 18);
        }

        internal static string LookupStringUpperDelta()
        {
            return TextEncoding.GetString(EncryptedData, 1500, 20);
        }

        internal static string LookupStringUpperEpsilon()
        {
            return TextEncoding.GetString(EncryptedData, 1340, 22);
        }

        internal static string LookupStringUpperZeta()
        {
            return TextEncoding.GetString(EncryptedData, 1190, 24);
        }

        internal static string LookupStringUpperEta()
        {
            return TextEncoding.GetString(EncryptedData, 1266, 30);
        }

        internal static string LookupStringUpperTheta()
        {
            return TextEncoding.GetString(EncryptedData, 716, 30);
        }

        internal static string LookupStringUpperIota()
        {
            return TextEncoding.GetString(EncryptedData, 448, 30);
        }

        internal static string LookupStringUpperKappa()
        {
            return TextEncoding.GetString(EncryptedData, 224, 26);
        }

        internal static string LookupStringUpperLambda()
        {
            return TextEncoding.GetString(EncryptedData, 22, 30);
        }

        internal static string LookupStringUpperMu()
        {
            return TextEncoding.GetString(EncryptedData, 1550, 24);
        }

        internal static string LookupStringUpperXi()
        {
            return TextEncoding.GetString(EncryptedData, 1104, 30);
        }

        internal static string LookupStringUpperOmicron()
        {
            return TextEncoding.GetString(EncryptedData, 1520, 20);
        }

        internal static string LookupStringUpperPi()
        {
            return TextEncoding.GetString(EncryptedData, 102, 18);
        }

        internal static string LookupStringUpperRho()
        {
            return TextEncoding.GetString(EncryptedData, 162, 22);
        }

        /// <summary>
        /// Eleven characters from byte 0, the start of the table.
        /// </summary>
        internal static string LookupStringUpperSigma()
        {
            return TextEncoding.GetString(EncryptedData, 0, 22);
        }

        internal static string LookupStringUpperTau()
        {
            return TextEncoding.GetString(EncryptedData, 1460, 16);
        }

        internal static string LookupStringUpperUpsilon()
        {
            return TextEncoding.GetString(EncryptedData, 1138, 18);
        }

        internal static string LookupStringUpperPhi()
        {
            return TextEncoding.GetString(EncryptedData, 976, 52);
        }

        internal static string LookupStringUpperChi()
        {
            return TextEncoding.GetString(EncryptedData, 590, 4);
        }

        /// <summary>
        /// 46 characters at 498, the second-longest slice after LookupStringLowerBeta. It contains
        /// LookupStringLowerTau as its sixteenth character, at byte 528.
        /// </summary>
        internal static string LookupStringUpperPsi()
        {
            return TextEncoding.GetString(EncryptedData, 498, 92);
        }

        internal static string LookupStringUpperOmega()
        {
            return TextEncoding.GetString(EncryptedData, 1586, 54);
        }

        /// <summary>
        /// Two characters at 1262, starting right where LookupStringLowerZeta ends.
        /// </summary>
        internal static string LookupStringUpperIotaDialytika()
        {
            return TextEncoding.GetString(EncryptedData, 1262, 4);
        }

        internal static string LookupStringUpperUpsilonDialytika()
        {
            return TextEncoding.GetString(EncryptedData, 1170, 20);
        }

        internal static string LookupStringLowerAlphaTonos()
        {
            return TextEncoding.GetString(EncryptedData, 890, 16);
        }

        internal static string LookupStringLowerEpsilonTonos()
        {
            return TextEncoding.GetString(EncryptedData, 1064, 40);
        }

        /// <summary>
        /// Five characters at 1378, whose last four are the LookupStringUpperEpsilonTonos slice.
        /// </summary>
        internal static string LookupStringLowerEtaTonos()
        {
            return TextEncoding.GetString(EncryptedData, 1378, 10);
        }

        internal static string LookupStringLowerIotaTonos()
        {
            return TextEncoding.GetString(EncryptedData, 1314, 20);
        }

        internal static string LookupStringLowerUpsilonDialytikaTonos()
        {
            return TextEncoding.GetString(EncryptedData, 1156, 14);
        }

        internal static string LookupStringLowerAlpha()
        {
            return TextEncoding.GetString(EncryptedData, 1032, 32);
        }

        /// <summary>
        /// 67 characters at 746, the longest slice here. It begins right where
        /// LookupStringUpperTheta and LookupStringBn end.
        /// </summary>
        internal static string LookupStringLowerBeta()
        {
            return TextEncoding.GetString(EncryptedData, 746, 134);
        }

        internal static string LookupStringLowerGamma()
        {
            return TextEncoding.GetString(EncryptedData, 1650, 56);
        }

        internal static string LookupStringLowerDelta()
        {
            return TextEncoding.GetString(EncryptedData, 906, 26);
        }

        internal static string LookupStringLowerEpsilon()
        {
            return TextEncoding.GetString(EncryptedData, 634, 14);
        }

        /// <summary>
        /// Eight characters at 1246; characters two through seven are the LookupStringMu slice.
        /// </summary>
        internal static string LookupStringLowerZeta()
        {
            return TextEncoding.GetString(EncryptedData, 1246, 16);
        }

        /// <summary>
        /// One character at 122, the last character of LookupStringLowerSigma (52..123).
        /// </summary>
        internal static string LookupStringLowerEta()
        {
            return TextEncoding.GetString(EncryptedData, 122, 2);
        }

        internal static string LookupStringLowerTheta()
        {
            return TextEncoding.GetString(EncryptedData, 328, 8);
        }

        internal static string LookupStringLowerIota()
        {
            return TextEncoding.GetString(EncryptedData, 260, 30);
        }

        internal static string LookupStringLowerKappa()
        {
            return TextEncoding.GetString(EncryptedData, 336, 10);
        }

        internal static string LookupStringLowerLambda()
        {
            return TextEncoding.GetString(EncryptedData, 1748, 16);
        }

        internal static string LookupStringLowerMu()
        {
            return TextEncoding.GetString(EncryptedData, 1362, 16);
        }

        internal static string LookupStringLowerNu()
        {
            return TextEncoding.GetString(EncryptedData, 880, 10);
        }

        internal static string LookupStringLowerXi()
        {
            return TextEncoding.GetString(EncryptedData, 702, 14);
        }

        internal static string LookupStringLowerOmicron()
        {
            return TextEncoding.GetString(EncryptedData, 594, 40);
        }

        /// <summary>
        /// One character at 290, between LookupStringLowerIota (260..289) and
        /// LookupStringUpperAlpha (292..327).
        /// </summary>
        internal static string LookupStringLowerPi()
        {
            return TextEncoding.GetString(EncryptedData, 290, 2);
        }

        internal static string LookupStringLowerRho()
        {
            return TextEncoding.GetString(EncryptedData, 250, 10);
        }

        internal static string LookupStringLowerFinalSigma()
        {
            return TextEncoding.GetString(EncryptedData, 148, 14);
        }

        /// <summary>
        /// 36 characters at 52, directly after LookupStringUpperLambda (22..51); its final
        /// character is LookupStringLowerEta.
        /// </summary>
        internal static string LookupStringLowerSigma()
        {
            return TextEncoding.GetString(EncryptedData, 52, 72);
        }

        /// <summary>
        /// One character at 528, taken from inside LookupStringUpperPsi.
        /// </summary>
        internal static string LookupStringLowerTau()
        {
            return TextEncoding.GetString(EncryptedData, 528, 2);
        }

        internal static string LookupStringLowerUpsilon()
        {
            return TextEncoding.GetString(EncryptedData, 1574, 12);
        }

        internal static string LookupStringLowerPhi()
        {
            return TextEncoding.GetString(EncryptedData, 1492, 8);
        }

        /// <summary>
        /// Mutates the array passed in and returns it. Each byte is XORed with one byte of the
        /// executing assembly's public key. The key index is the low byte of i with every bit that
        /// is set in the key length (taken as a byte) cleared. For example, with a 160-byte key
        /// (0xA0) the mask is 0x5F: i = 33 uses index 1, i = 200 uses index 72, and i = 300 first
        /// wraps to 44 and uses 44. Running it twice with the same key restores the input, since
        /// XOR undoes itself.
        /// </summary>
        internal static byte[] XorDecrypt(byte[] x)
        {
            byte[] publicKey = Assembly.GetExecutingAssembly().GetName().GetPublicKey();
            // The cast keeps only the low eight bits of the length, so 160 stays 160 but 288 would
            // become 32.
            byte length = (byte) publicKey.Length;
            for (int i = 0; i < x.Length; i++)
            {
                // ~length is computed as an int, and the & with a byte value keeps the result
                // within 0..255, so the outer byte cast never truncates it.
                x[i] = (byte) (x[i] ^ publicKey[(byte) (~length & (byte) i)]);
            }
            return x;
        }
    }
}
