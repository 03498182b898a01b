// Stand-in for the translation product's LVXHELPERLib COM server (XlateHelper, VBAHelper).
// The engine, its applets and its cancel dialog are another program, and COM does not exist under Mono;
// this is not part of CommonLib. SyncTranslate is no translator, and what would start another program
// writes one line naming the call and its arguments to standard output.
using System;
using FILTERLANGUAGESLib;

namespace LVXHELPERLib
{
    /// <summary>
    /// 翻訳エンジンヘルパー
    /// </summary>
    public class XlateHelper
    {
        // 言語、そのUI名と既定フォント
        private static readonly string[] fLanguages = { "English", "Japanese", "Korean" };
        private static readonly string[] fUILanguageNames = { "英語", "日本語", "韓国語" };
        private static readonly string[] fDefaultFonts = { "Times New Roman", "MS Mincho", "Batang" };

        // 文体とそのUI名（どのエンジンペアも同じ）
        private static readonly string[] fPrefsNames = { "Standard", "Polite", "Plain" };
        private static readonly string[] fUIPrefsNames = { "標準", "です・ます調", "である調" };

        // 次の翻訳に使うエンジンペア、文体とHTMLモード
        private string fEnginePair, fEngineStyle;
        private int fModeHTML;

        public int IsEngineAvailable(string pair)
        {
            return Array.IndexOf(FilterLanguagePair.fInstalledPairs, pair) >= 0 ? 1 : 0;
        }

        public string GetUILanguageName(string lang, UILANGUAGETYPE type, UILANGUAGESHORTCUT shortcut)
        {
            int idx = Array.IndexOf(fLanguages, lang);
            return (idx == -1) ? lang : fUILanguageNames[idx];
        }

        public string GetUILanguagePair(string pair, UILANGUAGESHORTCUT shortcut)
        {
            string[] langs = FilterLanguagePair.PairLanguages(pair);
            return GetUILanguageName(langs[0], UILANGUAGETYPE.UILANGUAGE_LANGUAGE_ONLY, shortcut) + "から"
                + GetUILanguageName(langs[1], UILANGUAGETYPE.UILANGUAGE_LANGUAGE_ONLY, shortcut);
        }

        public Array GetPrefsNames(string pair)
        {
            return fPrefsNames;
        }

        public Array GetUIPrefsNames2(string pair, Array names)
        {
            string[] uiNames = new string[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                uiNames[i] = fUIPrefsNames[Array.IndexOf(fPrefsNames, names.GetValue(i))];
            }
            return uiNames;
        }

        public void SetEnginePairAndPrefs(string pair, string style)
        {
            if (IsEngineAvailable(pair) == 0)
                throw new ArgumentException("engine pair is not installed: " + pair);

            fEnginePair = pair;
            fEngineStyle = style;
        }

        public void SetModeHTML(int mode)
        {
            fModeHTML = mode;
        }

        public string SyncTranslate(string text)
        {
            return "[" + fEnginePair + ", " + fEngineStyle + ", HTML " + fModeHTML + "] " + text;
        }

        public void GetDefaultFontName(string pair, out string srcFont, out string dstFont)
        {
            string[] langs = FilterLanguagePair.PairLanguages(pair);
            srcFont = fDefaultFonts[Array.IndexOf(fLanguages, langs[0])];
            dstFont = fDefaultFonts[Array.IndexOf(fLanguages, langs[1])];
        }

        public void LaunchKoryaAppletEx(string progId, int mode, string text, string pair, string style)
        {
            Console.WriteLine("LaunchKoryaAppletEx({0}, {1}, {2}, {3}, {4})", progId, mode, text, pair, style);
        }

        public void ShowTranslationStyleManager(int hWnd, int mode, string pair, string style)
        {
            Console.WriteLine("ShowTranslationStyleManager({0}, {1}, {2}, {3})", hWnd, mode, pair, style);
        }

        public void EditProductPreferences()
        {
            Console.WriteLine("EditProductPreferences()");
        }
    }

    /// <summary>
    /// 翻訳キャンセルダイアログ
    /// </summary>
    public class VBAHelper
    {
        public void ShowCancelDialog(string pairName)
        {
            Console.WriteLine("ShowCancelDialog({0})", pairName);
        }

        public void HideCancelDialog()
        {
            Console.WriteLine("HideCancelDialog()");
        }

        /// <summary>
        /// ボタンのないダイアログなので常に「押されていない」（CommonLib.IsCancelは0を押されたとみなす）
        /// </summary>
        public int bCancel
        {
            get { return 1; }
        }
    }
}
