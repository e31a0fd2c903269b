/*
 * Reads and writes key=value entries grouped under [section] lines in a text file in code page
 * 932, without the Windows profile API. Every call reads the whole file again, finds the first
 * section with a matching name and then the first matching key in it, both compared ignoring case;
 * a write rewrites the whole file. A key is looked for only from its section line up to the next
 * section line.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace ScanApp.Common
{
    /// <summary>
    /// INIファイル読み書き（GetPrivateProfileString / WritePrivateProfileString と同じ形式、Shift-JIS）
    /// </summary>
    public static class IniFileUtils
    {
        /// <summary> INIファイルの文字コード </summary>
        private static readonly Encoding IniEncoding = Encoding.GetEncoding(932);

        /// <summary>
        /// 数値を取得する。項目がない、または数値でない場合は -1
        /// </summary>
        public static int GetValueInt(string section, string key, string filePath)
        {
            int value;
            // A missing key, a non-numeric value and a stored -1 all give -1 and cannot be told
            // apart; chkIniValueInt treats any negative value as invalid.
            if (int.TryParse(GetValueString(section, key, "", filePath), out value))
            {
                return value;
            }
            return -1;
        }

        /// <summary>
        /// 文字列を取得する。項目がない場合は既定値
        /// </summary>
        public static string GetValueString(string section, string key, string defaultValue, string filePath)
        {
            List<string> lines = ReadLines(filePath);
            int index = FindKey(lines, section, key);
            if (index < 0)
            {
                return defaultValue;
            }
            // Everything after the first '=' is the value, so a value may contain '='; for
            // example, the line 'Path = "a=b" ' gives a=b once trimmed and unquoted.
            string value = lines[index].Substring(lines[index].IndexOf('=') + 1).Trim();
            // Only one pair of enclosing double quotes is removed, and only when both ends have
            // one; a lone quote stays.
            if (value.Length >= 2 && value[0] == '"' && value[value.Length - 1] == '"')
            {
                value = value.Substring(1, value.Length - 2);
            }
            return value;
        }

        /// <summary>
        /// 取得した数値が有効か（0以上）
        /// </summary>
        public static bool chkIniValueInt(int value)
        {
            return value >= 0;
        }

        /// <summary>
        /// 値を書き込む。value が null の場合はキーを削除する
        /// </summary>
        public static bool WritePrivateProfileString(string section, string key, string value, string filePath)
        {
            try
            {
                List<string> lines = ReadLines(filePath);
                int index = FindKey(lines, section, key);
                if (index >= 0)
                {
                    // A null value removes the key's line; a null value for a missing key changes
                    // nothing, but the file is still rewritten, and created empty if it did not
                    // exist.
                    if (value == null)
                    {
                        lines.RemoveAt(index);
                    }
                    else
                    {
                        // The line is rebuilt as key=value, so any spacing or quotes of the old
                        // line are lost and the value is written as given.
                        lines[index] = key + "=" + value;
                    }
                }
                else if (value != null)
                {
                    int sectionIndex = FindSection(lines, section);
                    if (sectionIndex < 0)
                    {
                        // A missing section is appended at the end of the file together with the
                        // key.
                        lines.Add("[" + section + "]");
                        lines.Add(key + "=" + value);
                    }
                    else
                    {
                        // セクションの最後の項目の後ろに追加
                        int insert = sectionIndex + 1;
                        // insert ends one past the last non-blank line of the section, so blank
                        // lines before the next section stay after the new key; for example, [A],
                        // x=1, a blank line, [B] puts the new key at index 2, before the blank
                        // line.
                        for (int i = sectionIndex + 1; i < lines.Count && !IsSection(lines[i]); i++)
                        {
                            if (lines[i].Trim().Length > 0)
                            {
                                insert = i + 1;
                            }
                        }
                        lines.Insert(insert, key + "=" + value);
                    }
                }
                File.WriteAllLines(filePath, lines.ToArray(), IniEncoding);
                return true;
            }
            catch (IOException)
            {
                // Only I/O and access errors give false; others, such as an invalid path string,
                // reach the caller.
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        private static List<string> ReadLines(string filePath)
        {
            // A missing file reads as empty, so lookups return their defaults and a write creates
            // the file.
            if (!File.Exists(filePath))
            {
                return new List<string>();
            }
            return new List<string>(File.ReadAllLines(filePath, IniEncoding));
        }

        private static bool IsSection(string line)
        {
            string trim = line.Trim();
            // Any trimmed line that starts with '[' and ends with ']' counts as a section line.
            return trim.StartsWith("[") && trim.EndsWith("]");
        }

        private static int FindSection(List<string> lines, string section)
        {
            for (int i = 0; i < lines.Count; i++)
            {
                // The name is compared after the brackets and spaces are trimmed, and the first
                // match wins, so a repeated section name hides the later one.
                if (IsSection(lines[i]) && string.Equals(lines[i].Trim().Trim('[', ']').Trim(), section, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }

        private static int FindKey(List<string> lines, string section, string key)
        {
            int sectionIndex = FindSection(lines, section);
            if (sectionIndex < 0)
            {
                return -1;
            }
            for (int i = sectionIndex + 1; i < lines.Count && !IsSection(lines[i]); i++)
            {
                // Lines without '=' or starting with '=' are skipped, and the search stops at the
                // next section line.
                int eq = lines[i].IndexOf('=');
                if (eq > 0 && string.Equals(lines[i].Substring(0, eq).Trim(), key, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
