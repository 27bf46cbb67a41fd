using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace su
{
    /// <summary>
    /// Bezpieczne operacje na napisach.
    /// </summary>
    public static class str
    {
        /// <summary>
        /// Zamienia napis "klucz=wartość;klucz=wartość" na słownik (klucze i wartości bez
        /// białych znaków na brzegach; powtórzony klucz bierze ostatnią wartość).
        /// </summary>
        public static Dictionary<string, string> ConvertToDictionary(string a_strInput)
        {
            return ConvertToDictionary(a_strInput, ';', '=');
        }

        public static Dictionary<string, string> ConvertToDictionary(string a_strInput, char a_cPairSeparator, char a_cValueSeparator)
        {
            Dictionary<string, string> dct = new Dictionary<string, string>();
            if (a_strInput == null)
                return dct;
            foreach (string strPair in a_strInput.Split(a_cPairSeparator))
            {
                int nPos = strPair.IndexOf(a_cValueSeparator);
                string strKey = (nPos < 0 ? strPair : strPair.Substring(0, nPos)).Trim();
                if (strKey.Length == 0)
                    continue;
                dct[strKey] = nPos < 0 ? string.Empty : strPair.Substring(nPos + 1).Trim();
            }
            return dct;
        }

        /// <summary>
        /// Zostawia w napisie tylko litery, cyfry i znak a_cAllowed.
        /// </summary>
        public static string FilterLettersDigits(string a_strInput, char a_cAllowed)
        {
            StringBuilder sb = new StringBuilder(a_strInput.Length);
            foreach (char c in a_strInput)
            {
                if (char.IsLetterOrDigit(c) || c == a_cAllowed)
                    sb.Append(c);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Substring, który przycina początek i długość do granic napisu zamiast zgłaszać wyjątek.
        /// </summary>
        public static string SafeSubstring(string a_strInput, int a_nStart, int a_nLength)
        {
            if (a_strInput == null)
                return null;
            if (a_nStart < 0)
                a_nStart = 0;
            if (a_nStart >= a_strInput.Length || a_nLength <= 0)
                return string.Empty;
            return a_strInput.Substring(a_nStart, Math.Min(a_nLength, a_strInput.Length - a_nStart));
        }

        /// <summary>
        /// Zamienia pierwsze wystąpienie a_strOld na a_strNew.
        /// </summary>
        public static void ReplaceOne(StringBuilder a_sb, string a_strOld, string a_strNew)
        {
            int nPos = a_sb.ToString().IndexOf(a_strOld, StringComparison.Ordinal);
            if (nPos < 0)
                return;
            a_sb.Remove(nPos, a_strOld.Length);
            a_sb.Insert(nPos, a_strNew);
        }

        /// <summary>
        /// Czyta słowo od pozycji a_nStartFrom: litery i znaki z a_arrWordChars.
        /// </summary>
        public static string ReadWord(string a_strInput, int a_nStartFrom, char[] a_arrWordChars)
        {
            int nEnd = a_nStartFrom;
            while (nEnd < a_strInput.Length
                   && (char.IsLetter(a_strInput[nEnd]) || Array.IndexOf(a_arrWordChars, a_strInput[nEnd]) >= 0))
            {
                nEnd++;
            }
            return a_strInput.Substring(a_nStartFrom, nEnd - a_nStartFrom);
        }
    }

    /// <summary>
    /// Sprawdzanie pustych wartości.
    /// </summary>
    public static class isempty
    {
        public static bool IsEmpty(string a_strValue)
        {
            return string.IsNullOrEmpty(a_strValue);
        }

        public static bool IsEmpty(ICollection a_collection)
        {
            return a_collection == null || a_collection.Count == 0;
        }

        /// <summary>
        /// null albo DBNull.
        /// </summary>
        public static bool IsNull(object a_oValue)
        {
            return a_oValue == null || a_oValue == DBNull.Value;
        }
    }

    /// <summary>
    /// Odczyt wartości pobranych z bazy danych.
    /// </summary>
    public static class read
    {
        /// <summary>
        /// Guid zapisany jako 16 bajtów (np. RAW(16) w Oracle).
        /// </summary>
        public static Guid ReadGuid(byte[] a_arrBytes)
        {
            return new Guid(a_arrBytes);
        }

        /// <summary>
        /// Wartość jako napis; null i DBNull dają null albo pusty napis (a_bNullIfEmpty).
        /// </summary>
        public static string ReadString(object a_oValue, bool a_bNullIfEmpty)
        {
            if (isempty.IsNull(a_oValue))
                return a_bNullIfEmpty ? null : string.Empty;
            return a_oValue.ToString();
        }
    }
}
