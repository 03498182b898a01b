// Stand-in for the translation product's FILTERLANGUAGESLib COM server (FilterLanguagePair).
// The product's engines are another program, and COM does not exist under Mono; this is not part of CommonLib.
using System;
using System.Collections.Generic;

namespace FILTERLANGUAGESLib
{
    /// <summary>
    /// インストールされているエンジンペアと言語を返す
    /// </summary>
    public class FilterLanguagePair
    {
        // インストールされているエンジンペア（スタブ全体で唯一の一覧）
        internal static readonly string[] fInstalledPairs = { "English to Japanese", "Japanese to English", "English to Korean", "Korean to English" };

        /// <summary>
        /// "English to Japanese" をソース言語とターゲット言語に分ける
        /// </summary>
        internal static string[] PairLanguages(string pair)
        {
            return pair.Split(new string[] { " to " }, StringSplitOptions.None);
        }

        public Array GetFilteringLanguagePairs()
        {
            return fInstalledPairs;
        }

        public Array GetFilteringLanguages()
        {
            List<string> languages = new List<string>();
            foreach (string pair in fInstalledPairs)
            {
                foreach (string lang in PairLanguages(pair))
                {
                    if (!languages.Contains(lang))
                        languages.Add(lang);
                }
            }
            return languages.ToArray();
        }
    }
}
