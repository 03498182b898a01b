/*
 * Wraps a set of COM translation helpers and the Windows registry to hold one translator session's
 * state: the current engine pair (a "Source to Target" string), its source and target languages,
 * and a style name. LoadEngineStatus seeds that state from HKCU. InitializeEngines then lists the
 * pairs and languages with their display names and moves the selection to an available pair, and
 * InitializeStyles fills the style list for the chosen pair. The counts, Selected* indexes and
 * name getters feed combo boxes, whose picks come back through the Set*Index methods;
 * SyncTranslate, the dialogs and the Launch* methods pass the current pair and style to the
 * helper, and SaveEngineStatus writes the selection back. Other methods read or write single
 * registry values for configuration, installed products, help and Chrome native messaging
 * registration.
 */
using System;
using Microsoft.Win32;
using LVXHELPERLib;
using DalleTia.Interfaces;
using System.Windows.Forms;

namespace CommonLibrary
{
    /// <summary>
    /// Keeps parallel arrays: each *UI array holds, at the same index, the display name for the
    /// internal name in the matching array, so an index picked from a display list can be passed
    /// straight to the Set*Index methods. Most public members assume the constructor succeeded and
    /// that InitializeEngines, and for styles InitializeStyles, have run; until then the arrays are
    /// null.
    /// </summary>
    public class CommonLib 
    {
        // 製品ID
        private const string PRODUCTID = "KoryaV22J";

        // レジストリプロダクトキー
        private const string PRODUCTKEY = "K22J";

        // 翻訳助くん軽量版のProgID
        private const string fProgID_TranslationAssistantLight = PRODUCTKEY + "TranslatorAssistantLight.Application";

        // ロゴ辞書引くんライトのProgID
        private const string fProgID_DictionaryBrowserLight = PRODUCTKEY + "DictionaryBrowserLight.Application";

        // 翻訳君ライトのProgID
        private const string fProgID_SearchTranslator = PRODUCTKEY + "SearchTranslator.Application";

        // ロゴ文体管くんのProgID
        private const string fProgID_TranslationStyleManager = PRODUCTKEY + "TranslationStyleManager.Application";

        // ロゴスピーチライトのProgID
        private const string fProgID_Agent = PRODUCTKEY + "Agent.LVSpeech";

        // 翻訳助くんのProgID
        private const string fProgID_TranslationAssistant = PRODUCTKEY + "TranslationAssistant.Application";

        // 環境設定データ保存用サブキー
        private const string fStatusRegistryKey = @"Software\DalleTia_Corp\" + PRODUCTID + @"\Chrome";

        // 環境設定データ保存用サブキー内でのエンジンペアのサブキー名
        private const string fEnginePairName = "EnginePair";
        // 環境設定データ保存用サブキー内でのソースエンジンのサブキー名
        private const string fEngineSourceName = "EngineSource";
        // 環境設定データ保存用サブキー内でのターゲットエンジンのサブキー名
        private const string fEngineTargetName = "EngineTarget";
        // 環境設定データ保存用サブキー内での文体のサブキー名
        private const string fEngineStyleName = "EngineStyle";
        // 環境設定データ保存用サブキー内でのポピュップ翻訳のサブキー名
        private const string fExtensionPopupName = "PopupSearch";

        // 構成定義データ保存用サブキー
        private const string CHROME_NATIVEMESSAGINGHOSTS = @"Software\Google\Chrome\NativeMessagingHosts";

        /// <summary>
        /// Native messaging host name; SetChromeNativeMessage uses it as the subkey below the
        /// Chrome hosts key, and Chrome looks a host up by that key name.
        /// </summary>
        private const string CHROME_NATIVEKEY = "jp.co.dalletia.trans.koryaisp";

        // ヘルプファイル保存用サブキー
        private const string fHelpInfoKey = @"SOFTWARE\DalleTia_Corp\" + PRODUCTID;

        // インストールフォルダの値名
        private const string fHelpInfoName = "InstallFolder";

        // 製品一覧取得用サブキー
        private const string fDalleTiaCorpKey = @"SOFTWARE\DalleTia_Corp";

        // 翻訳助くん軽量版の起動ファイル（Exeファイル）
        private const string c_execTranslatorAssistantLight = @"\" + PRODUCTKEY + "TranslatorAssistantLightApp.exe";

        // XlateHelperの参照
        private LVXHELPERLib.XlateHelper fXlateHelper;

        // FilterLanguagePairの参照
        private FILTERLANGUAGESLib.FilterLanguagePair fFilterLang;

        // VBAHelperの参照
        private LVXHELPERLib.VBAHelper fVBAHelper;

        // HelperComの参照
        private TAROHELPERLib.HelperCom fTaroHelper;

        // 翻訳助くんオブジェクトの参照
        private TranslatorAssistantLib.TranslationAssistantApplication fTranslatorAssistant;

        /// <summary>
        /// エクステンションモジュール情報
        /// </summary>
        private ModuleInfo m_moduleInfo;

        // select engine status
        private string fEnginePair, fSourceLanguage, fTargetLanguage, fEngineStyle;

        // available engine status
        private System.Array fEnginePairs, fSourceLanguages, fTargetLanguages, fEngineStyles;
        /// <summary>
        /// Display-name arrays, built only in InitializeEngines (pairs, sources, targets) and
        /// InitializeStyles (styles); position i holds the display name of element i of the
        /// internal array of the same kind.
        /// </summary>
        private System.Array fEnginePairsUI, fSourceLanguagesUI, fTargetLanguagesUI, fEngineStylesUI;
        // 翻訳状態フラグ
        private bool g_TranslationOK;

        /// <summary>
        /// constructor
        /// </summary>
        public CommonLib()
        {
            // The four helpers are created in order, and g_TranslationOK becomes true only when
            // all of them succeed. If one throws, it and the helpers after it stay null, the flag
            // keeps its default false, and the only trace is the message written to the console.
            try
            {
                fXlateHelper = new XlateHelper();
                fFilterLang = new FILTERLANGUAGESLib.FilterLanguagePair();
                fVBAHelper = new LVXHELPERLib.VBAHelper();
                fTaroHelper = new TAROHELPERLib.HelperCom();
                g_TranslationOK = true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// This method converts fEnginePair value to fSourceLanguage and fTargetLanguage values
        /// </summary>
        private void EnginePairToSourceTarget()
        {
            // in case of English to Japanese, Source=English, Target=Japanese

            // set fSourceLanguage
            int pos = fEnginePair.IndexOf(' ');
            // Takes the text before the first space as the source: in "English to Japanese" the
            // first space is at index 7, giving "English". The pair must contain a space; with
            // none, IndexOf returns -1 and Substring(0, -1) throws ArgumentOutOfRangeException.
            fSourceLanguage = fEnginePair.Substring(0, pos);

            // set fTargetLanguage
            pos = fEnginePair.LastIndexOf(' ');
            // Takes the text after the last space as the target: the last space in "English to
            // Japanese" is at index 10, so Substring(11) gives "Japanese". Only the first and last
            // words are kept, so each side is read as a single word.
            fTargetLanguage = fEnginePair.Substring(pos + 1);

        }


        /// <summary>
        /// インストールされている言語状態を調べる
        /// </summary>
        /// <param name="isExJonly">true：日本語・英語のみインストールされている</param>
        /// <returns>true：成功、false：失敗</returns>
        public bool InitializeEngines(bool isExJonly)
        {
            // Reads fEnginePair in the availability checks below, so LoadEngineStatus or the
            // CurrentEnginePair setter has to have set it first. Any exception ends the method
            // with false and may leave the arrays partly rebuilt; if the filter returns null, the
            // Length check below throws and this also returns false.
            try
            {
                // 日英のみ搭載はtrue
                if (isExJonly == true)
                {
                    // EnglishおよびJapaneseは必須
                    fEnginePairs = Array.CreateInstance(typeof(String), 2);
                    // The fixed list has exactly two pairs, so this path always takes the two-pair
                    // branch below.
                    fEnginePairs.SetValue("English to Japanese", 0);
                    fEnginePairs.SetValue("Japanese to English", 1);

                    // English必須
                    fSourceLanguages = Array.CreateInstance(typeof(String), 2);
                    // Sources and targets get the same two names, giving the two-pair branch
                    // consistent lists for the source and target combo boxes.
                    fSourceLanguages.SetValue("English", 0);
                    fSourceLanguages.SetValue("Japanese", 1);

                    fTargetLanguages = Array.CreateInstance(typeof(String), 2);
                    fTargetLanguages.SetValue("English", 0);
                    fTargetLanguages.SetValue("Japanese", 1);
                }
                // その他の言語もインストールされている環境
                else
                {
                    // get possible engine pairs
                    fEnginePairs = fFilterLang.GetFilteringLanguagePairs();

                    // get possible source engines
                    fSourceLanguages = fFilterLang.GetFilteringLanguages();

                    // get possible target engines
                    fTargetLanguages = fFilterLang.GetFilteringLanguages();
                }


                // if there are more than 2 engine pairs, let the user select an engine pair with a combobox
                if (fEnginePairs.Length > 2)
                {
#region UI(User Interface)向け言語文字列へ変換（エンジンペア数格納用）
                    // UI表示用文字列へ変換結果の格納数　「sourceLanguage」
                    int uSourceLangNum = 0;

                    // UI表示用文字列へ変換結果の格納数　「targetLanguage」
                    int uTargetLangNum = 0;

                    // UI表示用文字列へ変換結果の格納数　「enginePairs」
                    int uEnginePairNum = 0;

                    // Uインターフェイス向け言語文字列
                    fSourceLanguagesUI = Array.CreateInstance(typeof(String), fSourceLanguages.Length);
                    fTargetLanguagesUI = Array.CreateInstance(typeof(String), fTargetLanguages.Length);
                    // Each display array is sized to its internal array so the indexes line up one
                    // to one.
                    fEnginePairsUI = Array.CreateInstance(typeof(String), fEnginePairs.Length);

                    // 「sourceLanguage」をUI（User Interface)向け文字列へ変換
                    foreach (String lang in fSourceLanguages)
                    {
                        // uSourceLangNum follows the foreach position, so display name i lands at
                        // the same index as internal name i; the helper is asked for the language
                        // name only, without a shortcut.
                        fSourceLanguagesUI.SetValue(
                            fXlateHelper.GetUILanguageName(
                                lang,
                                LVXHELPERLib.UILANGUAGETYPE.UILANGUAGE_LANGUAGE_ONLY,
                                LVXHELPERLib.UILANGUAGESHORTCUT.UILANGUAGE_SHORTCUT_FALSE),
                            uSourceLangNum);
                        ++uSourceLangNum;
                    }

                    // 「targetLanguage」をUI（User Interface)向け文字列へ変換
                    foreach (String lang in fTargetLanguages)
                    {
                        fTargetLanguagesUI.SetValue(
                            fXlateHelper.GetUILanguageName(                        
                                lang, 
                                LVXHELPERLib.UILANGUAGETYPE.UILANGUAGE_LANGUAGE_ONLY, 
                                LVXHELPERLib.UILANGUAGESHORTCUT.UILANGUAGE_SHORTCUT_FALSE),
                            uTargetLangNum);
                        ++uTargetLangNum;
                    }
                    // 「enginePairs」をUI（User Interface)向け文字列へ変換
                    foreach (String pair in fEnginePairs)
                    {
                        // Pairs use GetUILanguagePair, which converts the whole "Source to Target"
                        // string at once instead of one language.
                        fEnginePairsUI.SetValue(
                            fXlateHelper.GetUILanguagePair(
                                pair,
                                LVXHELPERLib.UILANGUAGESHORTCUT.UILANGUAGE_SHORTCUT_FALSE),
                            uEnginePairNum);
                        ++uEnginePairNum;
                    }
#endregion

                    // エンジンが使用可能か確認
                    if (fXlateHelper.IsEngineAvailable(fEnginePair) == 0)
                    {
                        // Runs only when the saved or default pair is not available. Tries every
                        // source with every target in list order, same-language combinations
                        // included, and keeps the first pair the helper reports as available; for
                        // sources [English, French] and targets [English, Japanese] the order is
                        // English to English, English to Japanese, French to English, French to
                        // Japanese.
                        bool found = false;

                        // 使用可能なエンジンを探す
                        foreach (String source in fSourceLanguages)
                        {
                            foreach (String target in fTargetLanguages)
                            {
                                // fEnginePair is overwritten on every attempt, so when no
                                // combination is available it ends as the last one tried (last
                                // source to last target), while fSourceLanguage and
                                // fTargetLanguage keep their earlier values.
                                fEnginePair = source + " to " + target;
                                // 使用可能な場合
                                if (fXlateHelper.IsEngineAvailable(fEnginePair) != 0)
                                {
                                    fSourceLanguage = source;
                                    fTargetLanguage = target;
                                    found = true;
                                    break;
                                }
                            }
                            // The inner break leaves only the target loop; this check stops the
                            // source loop too, so the first hit wins.
                            if (found)
                                break;
                        }
                    }
                }
                else if (fEnginePairs.Length == 2)
                {
                    // UI表示用文字列へ変換結果の格納数　「sourceLanguage」
                    int uSourceLangNum = 0;

                    // UI表示用文字列へ変換結果の格納数　「targetLanguage」
                    int uTargetLangNum = 0;

                    // Uインターフェイス向け言語文字列
                    fSourceLanguagesUI = Array.CreateInstance(typeof(String), fSourceLanguages.Length);
                    fTargetLanguagesUI = Array.CreateInstance(typeof(String), fTargetLanguages.Length);
                    // Sized 2 directly because this branch runs only for exactly two pairs; both
                    // entries are filled at indexes 0 and 1 below.
                    fEnginePairsUI = Array.CreateInstance(typeof(String), 2);

                    // 「sourceLanguage」をUI（User Interface)向け文字列へ変換
                    foreach (String lang in fSourceLanguages)
                    {
                        fSourceLanguagesUI.SetValue(
                            fXlateHelper.GetUILanguageName(
                                lang,
                                LVXHELPERLib.UILANGUAGETYPE.UILANGUAGE_LANGUAGE_ONLY,
                                LVXHELPERLib.UILANGUAGESHORTCUT.UILANGUAGE_SHORTCUT_FALSE),
                            uSourceLangNum);
                        ++uSourceLangNum;
                    }

                    // 「targetLanguage」をUI（User Interface)向け文字列へ変換
                    foreach (String lang in fTargetLanguages)
                    {
                        fTargetLanguagesUI.SetValue(
                            fXlateHelper.GetUILanguageName(
                                lang,
                                LVXHELPERLib.UILANGUAGETYPE.UILANGUAGE_LANGUAGE_ONLY,
                                LVXHELPERLib.UILANGUAGESHORTCUT.UILANGUAGE_SHORTCUT_FALSE),
                            uTargetLangNum);
                        ++uTargetLangNum;
                    }
                    fEnginePairsUI.SetValue(fXlateHelper.GetUILanguagePair((String)fEnginePairs.GetValue(0), LVXHELPERLib.UILANGUAGESHORTCUT.UILANGUAGE_SHORTCUT_FALSE), 0);
                    fEnginePairsUI.SetValue(fXlateHelper.GetUILanguagePair((String)fEnginePairs.GetValue(1), LVXHELPERLib.UILANGUAGESHORTCUT.UILANGUAGE_SHORTCUT_FALSE), 1);
                    

                    // エンジンが使用可能か確認
                    if (fXlateHelper.IsEngineAvailable(fEnginePair) == 0)
                    {
                        // 使用可能なエンジンを探す
                        foreach (String engpair in fEnginePairs)
                        {
                            // 使用可能な場合
                            if (fXlateHelper.IsEngineAvailable(engpair) != 0)
                            {
                                // Here the fallback walks the pair list itself rather than
                                // combining languages, then splits the chosen pair to update
                                // source and target. If neither pair is available, the current
                                // values stay as they were.
                                fEnginePair = engpair;
                                EnginePairToSourceTarget();
                                break;
                            }
                        }
                    }
                }
                else if (fEnginePairs.Length == 1)
                {
                    // With one pair only the pair display array is rebuilt; the source and target
                    // display arrays keep whatever an earlier call left, which is null on a first
                    // call.
                    fEnginePairsUI = Array.CreateInstance(typeof(String), 1);
                    fEnginePairsUI.SetValue(fXlateHelper.GetUILanguagePair((String)fEnginePairs.GetValue(0), LVXHELPERLib.UILANGUAGESHORTCUT.UILANGUAGE_SHORTCUT_FALSE), 0);
                    // The single pair is selected without an availability check, replacing any
                    // saved pair.
                    fEnginePair = (String)fEnginePairs.GetValue(0);
                    EnginePairToSourceTarget();
                }
                else
                {
                    // No pairs: EnginePairCount then gives 0 and the selection strings become
                    // empty rather than null.
                    fEnginePairsUI = Array.CreateInstance(typeof(String), 0);
                    fEnginePair = "";
                    fSourceLanguage = "";
                    fTargetLanguage = "";
                }
            }
            catch
            {
                // Failure is reported only as false; the exception itself is dropped.
                return false;
            }

            return true;
        }

        /// <summary>
        /// This method initializes available engine styles
        /// </summary>
        public bool InitializeStyles()
        {
            // Depends on the final fEnginePair from InitializeEngines or the setters. An
            // unavailable pair gives empty style lists, so EngineStyleCount is 0 and fEngineStyle
            // keeps its value.
            try
            {
                if (fXlateHelper.IsEngineAvailable(fEnginePair) == 0)
                {
                    fEngineStyles = Array.CreateInstance(typeof(String), 0);
                    fEngineStylesUI = Array.CreateInstance(typeof(String), 0);
                }
                else
                {
                    // fEngineStyles holds the internal names, and GetUIPrefsNames2 receives that
                    // same array, so its display names are used index for index with it.
                    fEngineStyles = fXlateHelper.GetPrefsNames(fEnginePair);
                    fEngineStylesUI = fXlateHelper.GetUIPrefsNames2(fEnginePair, fEngineStyles);
                    
                    // Only an empty string triggers the default, and an empty string is what
                    // LoadEngineStatus and the three Set*Index pair, source and target methods
                    // write; the first style then becomes current. A saved style missing from the
                    // new list is kept as it is, and SelectedEngineStyle then shows index 0. If
                    // the list is empty, GetValue(0) throws and the method returns false.
                    if (fEngineStyle == "")
                    {
                        fEngineStyle = (String)fEngineStyles.GetValue(0);
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// This method loads status from Registry
        /// </summary>
        public void LoadEngineStatus(String subkey)
        {
            // set default engine pair and styles
            fEnginePair = "English to Japanese";
            // Defaults are set before the registry read so they survive when the key or any value
            // is missing.
            fSourceLanguage = "English";
            fTargetLanguage = "Japanese";
            fEngineStyle = "";

            // Any failure in this block, such as a registry error or a value of another type
            // failing the string cast, is swallowed: values read before it stay, and the rest keep
            // the defaults.
            try
            {
                // 作成したい階層的なサブキーを"\"区切りでつなげた文字列を用意します。
                String subKeys = fStatusRegistryKey + @"\" + subkey;

                // CreateSubKey opens the per-caller subkey under the HKCU settings key and creates
                // it when absent, so a first run reads an empty key and every GetValue below
                // returns its default. For subkey "X" the path is the settings key followed by \X.
                RegistryKey rKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(subKeys, Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree);
               
                // read engine pair setting
                fEnginePair = (string)rKey.GetValue(fEnginePairName, fEnginePair);

                // read source engine setting
                fSourceLanguage = (string)rKey.GetValue(fEngineSourceName, fSourceLanguage);

                // read target engine setting
                fTargetLanguage = (string)rKey.GetValue(fEngineTargetName, fTargetLanguage);

                // read engine style setting
                fEngineStyle = (string)rKey.GetValue(fEngineStyleName, fEngineStyle);

                rKey.Close();
            }
            catch
            {
                // no registry key exists, as of now
            }
        }

        /// <summary>
        /// This method saves status to Registry
        /// </summary>
        public void SaveEngineStatus(String subkey)
        {
            // Writes the four selection values under the same HKCU path LoadEngineStatus reads, so
            // passing the same subkey to both round-trips the selection. Errors are swallowed, so
            // a failed save is silent.
            try
            {
                // 作成したい階層的なサブキーを"\"区切りでつなげた文字列を用意します。
                String subKeys = fStatusRegistryKey + @"\" + subkey;

                RegistryKey rKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(subKeys, Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree);


                // save engine pair setting
                rKey.SetValue(fEnginePairName, fEnginePair);
            
                // save source engine setting
                rKey.SetValue(fEngineSourceName, fSourceLanguage);

                // save target engine setting
                rKey.SetValue(fEngineTargetName, fTargetLanguage);

                // save engine style setting
                rKey.SetValue(fEngineStyleName, fEngineStyle);

                rKey.Close();
            }
            catch
            {
                // no registry key exists, as of now
            }
        }

        /// <summary>
        /// This method gets Configure values from the Registry
        /// </summary>
        public void GetConfig(String valuename, ref String value)
        {
            // value is both the default and the result: it is passed as the GetValue fallback, so
            // a missing value, or any failure, leaves the caller's string unchanged. All
            // configuration values share the Config subkey of the HKCU settings key, which
            // CreateSubKey creates if needed.
            try
            {
                // 作成したい階層的なサブキーを"\"区切りでつなげた文字列を用意します。
                String subkey = fStatusRegistryKey + @"\Config";

                RegistryKey rKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(subkey, Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree);
                value = (string)rKey.GetValue(valuename, value);
                rKey.Close();
            }
            catch
            {
                // no registry key exists, as of now
            }
        }

        /// <summary>
        /// This method sets Configure values into the Registry
        /// </summary>
        public void SetConfig(String valuename, String value)
        {
            // Stores value under valuename in the same Config subkey GetConfig reads; failures are
            // silent.
            try
            {
                // 作成したい階層的なサブキーを"\"区切りでつなげた文字列を用意します。
                String subkey = fStatusRegistryKey + @"\Config";

                RegistryKey rKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(subkey, Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree);
                rKey.SetValue(valuename, value);
                rKey.Close();
            }
            catch
            {
                // no registry key exists, as of now
            }
        }

        /// <summary>
        /// This method gets ProductName values from the Registry
        /// </summary>
        public void GetProductName(String valuename, ref String value)
        {
            // Reads from the product's ProductInfo key in HKLM with read-only OpenSubKey. A
            // missing key yields null, so the GetValue call throws NullReferenceException and the
            // catch leaves value unchanged; the caller's initial string thus serves as the default
            // for both a missing key and a missing value.
            try
            {
                // 作成したい階層的なサブキーを"\"区切りでつなげた文字列を用意します。
                String subKeys = fHelpInfoKey + @"\ProductInfo";

                // 親階層であるサブキーを開きます。親が存在しない場合はnullが返されます。
                RegistryKey rKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(subKeys);
                value = (string)rKey.GetValue(valuename, value);
                rKey.Close();
            }
            catch
            {
                // no registry key exists, as of now
            }
        }

        /// <summary>
        /// This method registers the Chrome native messaging host into the Registry
        /// </summary>
        public void SetChromeNativeMessage(String calljsonpath)
        {
            try
            {
                // 作成したい階層的なサブキーを"\"区切りでつなげた文字列を用意します。
                String subkey = CHROME_NATIVEMESSAGINGHOSTS + @"\" + CHROME_NATIVEKEY;

                // サブキーを作成または開きます。
                RegistryKey rKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(subkey, Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree);

                // The empty name sets the key's default value. Under HKCU this default value is
                // where Chrome reads the path of a native messaging host's manifest file, for the
                // host named by the key.
                rKey.SetValue("", calljsonpath);
                rKey.Close();
            }
            catch
            {
                // no registry key exists, as of now
            }
        }

        /// <summary>
        /// HTMLで翻訳する
        /// </summary>
        public bool SetModeHTML(int nMode)
        {
            // Returns true only when the helper exists and the call does not throw; a failed
            // constructor can leave fXlateHelper null, which gives false. The one-argument
            // SyncTranslate does not touch this mode, while the two-argument one sets it to 0
            // after an HTML translation.
            try
            {
                // HTML翻訳を設定
                if (fXlateHelper != null)
                {
                    fXlateHelper.SetModeHTML(nMode);
                    return true;
                }
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// This method gets installed product subkey names from the Registry
        /// </summary>
        public int GetSubKeyNames(ref String[] arySubKeyNames)
        {
            // Returns 1 when the vendor key exists under HKLM and arySubKeyNames was replaced with
            // its subkey names, 0 otherwise; on 0 the caller's array is left as passed in.
            int getinfo = 0;
            string subkey;

            try
            {
                // Logo Vistaのフォルダを取得する
                subkey = fDalleTiaCorpKey;

                // 親階層であるサブキーを開きます。親が存在しない場合はnullが返されます。
                RegistryKey rKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(subkey);
                if (rKey != null)
                {
                    //サブキー名の配列を取得する
                    arySubKeyNames = rKey.GetSubKeyNames();

                    rKey.Close();
                    getinfo = 1;
                }
            }
            catch
            {
                // no registry key exists, as of now
            }

            return getinfo;
        }

        /// <summary>
        /// This method gets installed product information values from the Registry
        /// </summary>
        public int InstalledInfo(String productkey, String valuename, ref String value)
        {
            // productkey names a subkey of the vendor key, such as one returned by GetSubKeyNames;
            // for productkey "P" the value is read from P\ProductInfo below that key in HKLM.
            // Returns 1 whenever that key opens, even if the value is absent and value keeps its
            // initial content; returns 0 when the key is missing or a read throws.
            int getinfo = 0;
            string subkey;
            try
            {
                // インストールされている製品のサブキーを取得
                subkey = @"SOFTWARE\DalleTia_Corp\" + productkey + @"\ProductInfo";

                // 親階層であるサブキーを開きます。親が存在しない場合はnullが返されます。
                RegistryKey rKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(subkey);
                if (rKey != null)
                {
                    // 文字列を取得
                    value = (string)rKey.GetValue(valuename, value);
                    rKey.Close();
                    getinfo = 1;
                }
            }
            catch
            {
                // no registry key exists, as of now
            }

            return getinfo;
        }

        /// <summary>
        /// 翻訳助くんのProgIDを保持
        /// </summary>
        public string TranslationAssistantProgID
        {
            // The same ProgID that LaunchTranslationAssistant uses directly; SendToTA goes through
            // this property.
            get { return fProgID_TranslationAssistant; }
        }

        #region 画面表示に必要なプロパティ

        /// <summary>
        /// check to see if engine is available
        /// </summary>
        public bool EngineAvailable
        {
            get
            {
                // Queries the helper on each read, so it reflects the current fEnginePair,
                // including one set through the setters; a zero result from the helper means
                // unavailable.
                return fXlateHelper.IsEngineAvailable(fEnginePair) != 0;
            }
        }
       
        // check to see if agent is available
        public bool AgentSpeechEnabled
        {
            // Type.GetTypeFromProgID returns null when the ProgID is not registered, so this
            // checks registration of the speech agent without creating it.
            get { return Type.GetTypeFromProgID(fProgID_Agent) != null; }
        }

        // 2バイト言語かどうかを確認する
        public bool IsDoubleBytesLanguage(string strLang)
        {
            // Exact, case-sensitive comparison against five internal language names; any other
            // spelling, including a display name, returns false.
            if (strLang == "Japanese" ||
                strLang == "Chinese" ||
                strLang == "ChineseS" ||
                strLang == "ChineseT" ||
                strLang == "Korean")
                return true;

            return false;
        }

        /// <summary>
        /// 翻訳状態フラグを取得する
        /// </summary>
        public bool IsTranslationOK()
        {
            // The flag is true after a fully successful constructor and false after a
            // SyncTranslate call that returned normally. It becomes true again when SyncTranslate
            // throws or when IsCancel reports a cancel.
            return g_TranslationOK;
        }

        /// <summary>
        /// 翻訳助くんで使用するフォント情報を取得する
        /// </summary>
        public bool GetSharedFontName(out string SrcFont, out string DstFont)
        {
            // Both outputs are preset to empty strings before the helper is asked for the default
            // fonts of the current pair; false means the helper threw.
            SrcFont = "";
            DstFont = "";
            try
            {
                fXlateHelper.GetDefaultFontName(fEnginePair, out SrcFont, out DstFont);
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// get installed engine pairs number
        /// </summary>
        public int EnginePairCount
        {
            // Valid only after InitializeEngines has filled fEnginePairs; until then the array is
            // null.
            get { return fEnginePairs.Length; }
        }

        public int SelectedEnginePair
        {
            get
            {
                // Index of the current pair in the internal list, falling back to 0 when it is not
                // listed. For a list [English to Japanese, Japanese to English] and current
                // "French to English" the result is 0, so the first entry is shown as selected
                // even though the current pair differs.
                int idx = System.Array.IndexOf(fEnginePairs, fEnginePair);
                return (idx == -1) ? 0 : idx;
            }
        }

        public String CurrentEnginePair
        {
            get { return fEnginePair; }
            // Unlike SetEnginePairIndex, this setter changes only fEnginePair; source, target and
            // style keep their values.
            set { fEnginePair = value; }
        }

        public int EngineSourceCount
        {
            get { return fSourceLanguages.Length; }
        }

        public int SelectedEngineSource
        {
            get
            {
                // Same fallback to index 0 as SelectedEnginePair when the current source is not
                // listed.
                int idx = System.Array.IndexOf(fSourceLanguages, fSourceLanguage);
                return (idx == -1) ? 0 : idx;
            }
        }

        public String CurrentEngineSource
        {
            get { return fSourceLanguage; }
            // Changes only the source name; fEnginePair is not rebuilt here, unlike in
            // SetEngineSourceIndex.
            set { fSourceLanguage = value; }
        }

        public int EngineTargetCount
        {
            get { return fTargetLanguages.Length; }
        }

        public int SelectedEngineTarget
        {
            get
            {
                // Same fallback to index 0 when the current target is not listed.
                int idx = System.Array.IndexOf(fTargetLanguages, fTargetLanguage);
                return (idx == -1) ? 0 : idx;
            }
        }

        public String CurrentEngineTarget
        {
            get { return fTargetLanguage; }
            set { fTargetLanguage = value; }
        }

        public String GetEnginePairName(int index)
        {
            // index refers to the same position in fEnginePairs, so GetEnginePairName(i) labels
            // the pair that SetEnginePairIndex(i) selects.
            return (String)fEnginePairsUI.GetValue(index);
        }

        public void SetEnginePairIndex(int selectedIndex)
        {
            // Selects by index into the internal list, clears the style so the next
            // InitializeStyles picks the first style of the new pair, and splits the pair to
            // update source and target. An out-of-range index throws from GetValue.
            fEnginePair = (String)fEnginePairs.GetValue(selectedIndex);
            fEngineStyle = "";
            EnginePairToSourceTarget();
        }

        public void SetEnginePairIndexOutlook(int selectedIndex)
        {
            // Same as SetEnginePairIndex but keeps fEngineStyle, so a style chosen earlier stays
            // current for the new pair.
            fEnginePair = (String)fEnginePairs.GetValue(selectedIndex);
            EnginePairToSourceTarget();
        }

        public String GetEngineSourceName(int index)
        {
            return (String)fSourceLanguagesUI.GetValue(index);
        }

        public void SetEngineSourceIndex(int selectedIndex)
        {
            // Rebuilds the pair from the new source and the current target: choosing "French" with
            // target "Japanese" gives "French to Japanese". The result may not be an available
            // pair, which EngineAvailable reports. The style is cleared for the next
            // InitializeStyles.
            fSourceLanguage = (String)fSourceLanguages.GetValue(selectedIndex);
            fEnginePair = fSourceLanguage + " to " + fTargetLanguage;
            fEngineStyle = "";
        }

        public String GetEngineTargetName(int index)
        {
            return (String)fTargetLanguagesUI.GetValue(index);
        }

        public void SetEngineTargetIndex(int selectedIndex)
        {
            // Mirror of SetEngineSourceIndex: the new target joins the current source to form the
            // pair, and the style is cleared.
            fTargetLanguage = (String)fTargetLanguages.GetValue(selectedIndex);
            fEnginePair = fSourceLanguage + " to " + fTargetLanguage;
            fEngineStyle = "";
        }

        public int EngineStyleCount
        {
            // Valid after InitializeStyles; 0 when the current pair was unavailable at that time.
            get { return fEngineStyles.Length; }
        }

        public int SelectedEngineStyle
        {
            get
            {
                // Falls back to index 0 when the current style is not in the list.
                int idx = System.Array.IndexOf(fEngineStyles, fEngineStyle);
                return (idx == -1) ? 0 : idx;
            }
        }

        public String CurrentEngineStyle
        {
            get { return fEngineStyle; }
            set { fEngineStyle = value; }
        }

        public String GetEngineStyleName(int index)
        {
            // Reads the display array built by GetUIPrefsNames2, indexed like fEngineStyles.
            return (String)fEngineStylesUI.GetValue(index);
        }

        public void SetEngineStyleIndex(int selectedIndex)
        {
            // Changes only the style; the pair, source and target are unaffected.
            fEngineStyle = (String)fEngineStyles.GetValue(selectedIndex);
        }
        #endregion
        /// <summary>
        /// 文字列を翻訳する
        /// </summary>
        public string SyncTranslate(string strSrc)
        {
            // Pair and style are pushed to the helper on every call, so changes made through the
            // setters take effect at the next translation. The flag is cleared before translating
            // and a normal return leaves it false; any exception sets it true and returns an empty
            // string, so an empty result can mean either an empty translation or a failure.
            try
            {
                // 翻訳状態フラグをfalseにする
                g_TranslationOK = false;

                // 使用エンジンと辞書スタイルを設定
                fXlateHelper.SetEnginePairAndPrefs(fEnginePair, fEngineStyle);

                // 翻訳を取得
                return fXlateHelper.SyncTranslate(strSrc);
            }
            catch
            {
                // 例外時は翻訳状態フラグをtrueにする
                g_TranslationOK = true;
                return "";
            }
        }

        /// <summary>
        /// 文字列を翻訳する　（HTMLモード付き)
        /// </summary>
        public string SyncTranslate(string strSrc, int nModeHTML)
        {
            try
            {
                // 翻訳状態フラグをfalseにする
                g_TranslationOK = false;

                // 使用エンジンと辞書スタイルを設定
                fXlateHelper.SetEnginePairAndPrefs(fEnginePair, fEngineStyle);

                string strDest = "";
                // A nonzero nModeHTML turns HTML mode on only for this translation and sets it
                // back to 0 once the translation returns; 0 translates with whatever mode is
                // already set.
                if (nModeHTML != 0)
                {
                    // HTML翻訳を設定
                    fXlateHelper.SetModeHTML(nModeHTML);

                    // 翻訳を取得
                    strDest = fXlateHelper.SyncTranslate(strSrc);

                    // HTML翻訳解除
                    fXlateHelper.SetModeHTML(0);
                }
                else
                {
                    // 翻訳を取得
                    strDest = fXlateHelper.SyncTranslate(strSrc);
                }

                return strDest;
            }
            catch
            {
                // 例外時は翻訳状態フラグをtrueにする
                g_TranslationOK = true;
                // Same flag and empty-string handling as the one-argument overload.
                return "";
            }
        }

        /// <summary>
        /// 現在のエンジンペアでキャンセルダイアログを表示する
        /// </summary>
        public bool ShowCancelDialog()
        {
            try
            {
                // Exeは表示するエンジンペア名が英語表示できないので日本語表記する
                int nPairPos = System.Array.IndexOf(fEnginePairs, fEnginePair);
                // If the current pair is not in fEnginePairs, IndexOf gives -1, GetValue(-1)
                // throws, and the method returns false without showing the dialog.
                string strCurPair = (string)fEnginePairsUI.GetValue(nPairPos);

                // キャンセルダイアログ表示
                fVBAHelper.ShowCancelDialog(strCurPair);
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// キャンセルダイアログを閉じる
        /// </summary>
        public bool HideCancelDialog()
        {
            // Returns false only if the helper throws.
            try
            {
                // キャンセルダイアログ閉じる
                fVBAHelper.HideCancelDialog();
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 翻訳キャンセルが押されたかを取得する
        /// </summary>
        public bool IsCancel()
        {
            bool bCancel;
            try
            {
                // Cancel is reported when the helper's bCancel equals 0; an exception while
                // reading it also counts as a cancel.
                bCancel = fVBAHelper.bCancel == 0;
            }
            catch
            {
                bCancel = true;
            }

            // キャンセルが押された場合は正常終了とみなす
            if (bCancel == true)
                g_TranslationOK = true;

            return bCancel;
        }

        public bool LaunchTranslationAssistant(String s)
        {
            try
            {
                // Opens the applet by ProgID with the text and the current pair and style; the
                // second argument is 0 here, as in most Launch methods.
                fXlateHelper.LaunchKoryaAppletEx(fProgID_TranslationAssistant, 0, s, fEnginePair, fEngineStyle);
            }
            catch
            {
                return false;
            }

            return true;
        }
        public bool LaunchTranslationViewer(String s)
        {
            try
            {
                fXlateHelper.LaunchKoryaAppletEx(fProgID_TranslationAssistantLight, 0, s, fEnginePair, fEngineStyle);
            }
            catch
            {
                return false;
            }

            return true;
        }

        public bool LaunchTranslationViewer2(String s, int both)
        {
            try
            {
                // Passes the caller's both value where the other Launch methods pass 0; otherwise
                // the same as LaunchTranslationViewer.
                fXlateHelper.LaunchKoryaAppletEx(fProgID_TranslationAssistantLight, both, s, fEnginePair, fEngineStyle);
            }
            catch
            {
                return false;
            }

            return true;
        }

        public bool LaunchDictionaryViewer(String s)
        {
            try
            {
                // Same launch call as the others, with the dictionary browser ProgID.
                fXlateHelper.LaunchKoryaAppletEx(fProgID_DictionaryBrowserLight, 0, s, fEnginePair, fEngineStyle);
            }
            catch
            {
                return false;
            }

            return true;
        }

        public bool LaunchSearchTranslation(String s)
        {
            try
            {
                // Same launch call as the others, with the search translator ProgID.
                fXlateHelper.LaunchKoryaAppletEx(fProgID_SearchTranslator, 0, s, fEnginePair, fEngineStyle);
            }
            catch
            {
                return false;
            }

            return true;
        }

        public bool LaunchAddinSpeech(String s)
        {
            try
            {
                // Null or empty text skips the speech call but still returns true; only an
                // exception returns false, which also covers fTaroHelper being null after a failed
                // constructor.
                if (s != null && s.Length > 0)
                {
                    fTaroHelper.LVSpeechWithSelectLanguage(s);
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Start StyleManager
        /// </summary>
        public bool LaunchStyleManager(String s)
        {
            try
            {
                // Opens the style manager with the current pair and style.
                fXlateHelper.ShowTranslationStyleManager(0, 0, fEnginePair, fEngineStyle);
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Start FontPrefsEditor
        /// </summary>
        public bool LaunchFontPrefsEditor()
        {
            try
            {
                // Returns false only when the helper call throws.
                fXlateHelper.EditProductPreferences();
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Start HTML Help
        /// </summary>
        /// <param name="file">CHMFile</param>
        /// <param name="contents">contents html</param>
        public bool LaunchHtmlHelp(String file, String contents)
        {
            try
            {
                string keyname, value;

                // The install folder is read from HKLM; if the key is missing, rKey is null,
                // GetValue throws, and the method returns false.
                RegistryKey rKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(fHelpInfoKey);
                value = (string)rKey.GetValue(fHelpInfoName);
                // file is appended directly, so it has to begin with a backslash: folder F and
                // file \x.chm give F\AddinFiles\x.chm.
                keyname = value + @"\AddinFiles" + file;
                // HelpNavigator.Topic opens the topic named by contents inside that compiled help
                // file; no parent control is passed.
                System.Windows.Forms.Help.ShowHelp(null, keyname, System.Windows.Forms.HelpNavigator.Topic, contents);
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 翻訳助くんへ送る
        /// </summary>
        /// <param name="src">翻訳前文字列</param>
        /// <returns>true：成功、false：失敗</returns>
        public bool SendToTA(string src)
        {
            // 未入力なら終了
            if (string.IsNullOrEmpty(src))
                return true;

            try
            {
                // Uses the same applet and arguments as LaunchTranslationAssistant, but an empty
                // or null src returns true above without launching anything.
                fXlateHelper.LaunchKoryaAppletEx(TranslationAssistantProgID, 0, src, CurrentEnginePair, CurrentEngineStyle);
            }
            catch
            {
                return false;
            }

            return true;
        }
    }
}
