/*
 * Replaces text enclosed by pairs of "<#>" markers with values looked up by key in
 * Utils.xmlStringResourcesMap. FindSpecialTag gets the marker positions from findWord, then works
 * from the last pair backward. For each pair it cuts out the key with StringInRange and splices in
 * GetStringLocal's result. Working backward keeps the earlier positions valid while the line's
 * length changes. Keys that are not found become "Brak_" plus the key.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Preferences;
using Android.Net;
using Android.Content.Res;
using System.Security.Cryptography;
using System.Net.Sockets;
using Newtonsoft.Json.Linq;

namespace keydepositor
{
    public class StringLocal
    {

        public static string FindSpecialTag(string line)
        {
            String strWordToFind = "<#>";
            List<Int32> lstPosition;
            Int32 iFirstPos;
            String sStringTemp;
            String sStringTempLocal;
            String sStringFirstPart;
            String sStringSecondPart;


            lstPosition = findWord(line, strWordToFind);
            if (lstPosition.Count > 0)
            {
                // Pairs markers from the end, so positions [2, 10, 20, 30] handle 20..30 first and
                // then 2..10. With an odd count the first marker has no partner and stays in the
                // text.
                for (int j = lstPosition.Count - 1; j >= 1; j -= 2)
                {
                    // The key starts right after the opening marker's three characters.
                    iFirstPos = lstPosition[j - 1] + strWordToFind.Length;

                    sStringTemp = StringInRange(line, iFirstPos, lstPosition[j]);

                    // With start 0 this yields all the text before the opening marker.
                    sStringFirstPart = StringInRange(line, 0, lstPosition[j - 1]);

                    sStringTempLocal = GetStringLocal(sStringTemp);

                    // Everything after the closing marker is kept unchanged.
                    sStringSecondPart = line.Substring(lstPosition[j] + strWordToFind.Length);

                    line = sStringFirstPart + sStringTempLocal + sStringSecondPart;

                }

                return line;
            }
            else
            {
                return line;
            }

        }

        public static List<Int32> findWord(String textString, String word)
        {
            List<Int32> indexList = new List<Int32>();
            // Both strings are lowercased, so matching ignores case.
            String strTextString = textString.ToLower();
            String strWord = word.ToLower();

            Int32 prevIndex = 0;
            while (prevIndex != -1)
            {
                prevIndex = strTextString.IndexOf(strWord, prevIndex);
                if (prevIndex != -1)
                {
                    indexList.Add(prevIndex);
                    // The search resumes one character after each match, so overlapping matches
                    // are also recorded.
                    prevIndex = prevIndex + 1;
                }
            }

            return indexList;
        }

        public static String GetStringLocal(String local)
        {
            String strReturn = "";

            String strStringFromResourcesMap = GetStringFromResourcesMap(local);

            // An empty value in the map is treated the same as a missing key.
            if (strStringFromResourcesMap.Equals(""))
            {
                strReturn = "Brak_" + local;
            }
            else
            {
                strReturn = strStringFromResourcesMap;
            }

            return strReturn;
        }


        /// <summary>
        /// Takes the text from startIndex, then strips the tail that begins at endIndex. For
        /// "ab&lt;#&gt;key&lt;#&gt;cd" with start 5 and end 8, "key&lt;#&gt;cd" minus "&lt;#&gt;cd"
        /// gives "key".
        /// </summary>
        public static String StringInRange(String s, Int32 startIndex, Int32 endIndex)
        {
            String sStringFirstPart = s.Substring(startIndex);
            String sStringSecPart = s.Substring(endIndex);
            s = sStringFirstPart.Replace(sStringSecPart, "");

            return s;
        }

        public static String GetStringFromResourcesMap(String local)
        {
            String sReturn = "";
            // Linear scan that returns the value of the first key equal to local, using
            // case-sensitive Equals.
            foreach (var index in Utils.xmlStringResourcesMap)
            {
                String key = index.Key;
                String value = index.Value;

                if (local.Equals(key))
                {
                    return value;
                }
            }
            return sReturn;
        }
    }
}
