/*
 * Exercises CommonLib in the same order an add-in uses it, and many tests start from Initialized,
 * which loads the saved status under a subkey and then initializes engines and styles. Calls that
 * would start another program are checked through Output, which captures the line the helper
 * classes write to standard output. Expected strings follow from the helpers' fixed tables: four
 * installed pairs, three languages and three styles, listed in that order. Several tests delete
 * their registry subkey first, so a value left by an earlier run cannot decide the result.
 */
using System;
using System.IO;
using Microsoft.Win32;
using Xunit;

namespace CommonLibrary.Tests
{
    /// <summary>
    /// アドインと同じ手順でCommonLibを使い、stubs/のスタンドインを通して各機能を確かめる
    /// </summary>
    public class CommonLibTests
    {
        // 製品のインストーラが書くHKEY_LOCAL_MACHINEのサブキー
        private const string fProductKey = @"SOFTWARE\DalleTia_Corp\KoryaV22J";

        // CommonLibが環境設定を保存するHKEY_CURRENT_USERのサブキー（前の実行の値はテストが消してから書く）
        private const string fStatusKey = @"Software\DalleTia_Corp\KoryaV22J\Chrome";

        // Chromeのネイティブメッセージングホストのサブキー
        private const string fChromeHostKey = @"Software\Google\Chrome\NativeMessagingHosts\jp.co.dalletia.trans.koryaisp";

        // アプレット起動の出力で共通する引数（テキスト、エンジンペア、文体）
        private const string fAppletArguments = ", Hello., English to Japanese, Standard)";

        /// <summary>
        /// A static constructor runs before any instance of this class is created, so the variable
        /// is already set when the first test touches the registry, and GetRandomFileName gives
        /// each run its own folder.
        /// </summary>
        static CommonLibTests()
        {
            // MonoのHKEY_LOCAL_MACHINE（ファイル）をこのテスト実行だけのフォルダに置く
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
        }

        /// <summary>
        /// アドインと同じく保存された状態を読み込み、エンジンと文体を初期化する
        /// </summary>
        private static CommonLib Initialized(string subkey)
        {
            CommonLib lib = new CommonLib();
            // InitializeEngines replaces a loaded pair that is not installed, and InitializeStyles
            // lists the styles of the pair it leaves, so the three calls keep this order.
            lib.LoadEngineStatus(subkey);
            lib.InitializeEngines(false);
            lib.InitializeStyles();
            return lib;
        }

        /// <summary>
        /// スタンドインが標準出力に書いた行を返す
        /// </summary>
        private static string Output(Action action)
        {
            TextWriter stdout = Console.Out;
            StringWriter output = new StringWriter();
            // Redirecting Console.Out catches what the helpers write with Console.WriteLine;
            // restoring it in finally keeps later output going to the real console even when an
            // assertion inside action throws.
            Console.SetOut(output);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(stdout);
            }
            // Trim drops the newline that WriteLine adds, so one call compares equal to its text,
            // and no call at all gives an empty string.
            return output.ToString().Trim();
        }

        /// <summary>
        /// 画面に表示する名前の一覧を返す
        /// </summary>
        private static string[] Names(int count, Func<int, string> name)
        {
            // name is called for indexes 0 to count-1, so a count of 0 gives an empty array.
            string[] names = new string[count];
            for (int i = 0; i < count; i++)
            {
                names[i] = name(i);
            }
            return names;
        }

        [Fact]
        public void SyncTranslate_TranslatesWithSelectedPairStyleAndHtmlMode()
        {
            CommonLib lib = Initialized("Tests");

            // XlateHelper.SyncTranslate prefixes the pair, style and HTML mode it was last given,
            // so this shows the default pair, its first style and mode 0.
            Assert.Equal("[English to Japanese, Standard, HTML 0] Hello.", lib.SyncTranslate("Hello."));
            // A successful translation leaves IsTranslationOK false; it turns true only when a
            // translation fails.
            Assert.False(lib.IsTranslationOK());
            // The mode argument applies to this call only, and the next call without it goes back
            // to mode 0.
            Assert.Equal("[English to Japanese, Standard, HTML 1] <b>Hello.</b>", lib.SyncTranslate("<b>Hello.</b>", 1));
            Assert.Equal("[English to Japanese, Standard, HTML 0] Hello.", lib.SyncTranslate("Hello."));
            // Mode 2 set through SetModeHTML persists, and an explicit 0 argument does not
            // override it, so the output still shows HTML 2.
            Assert.True(lib.SetModeHTML(2));
            Assert.Equal("[English to Japanese, Standard, HTML 2] Hello.", lib.SyncTranslate("Hello.", 0));
        }

        [Fact]
        public void SyncTranslate_OnPairNotInstalled_ReturnsEmptyAndSetsTranslationOK()
        {
            CommonLib lib = Initialized("Tests");
            // Korean to Japanese is not among the installed pairs, so the helper's
            // SetEnginePairAndPrefs throws; both overloads are expected to return an empty string
            // and set IsTranslationOK.
            lib.CurrentEnginePair = "Korean to Japanese";

            Assert.Equal("", lib.SyncTranslate("Hello."));
            Assert.True(lib.IsTranslationOK());
            Assert.Equal("", lib.SyncTranslate("Hello.", 1));
            Assert.True(lib.IsTranslationOK());

            // Going back to an installed pair and translating again clears the flag.
            lib.CurrentEnginePair = "English to Japanese";
            lib.SyncTranslate("Hello.");
            Assert.False(lib.IsTranslationOK());
        }

        [Fact]
        public void InitializeEngines_ListsPairsAndLanguagesWithUINames()
        {
            CommonLib lib = new CommonLib();
            lib.LoadEngineStatus("Tests");

            // With true, only the two English–Japanese pairs are listed, and the source and target
            // lists hold just their languages.
            Assert.True(lib.InitializeEngines(true));
            Assert.Equal(new[] { "英語から日本語", "日本語から英語" }, Names(lib.EnginePairCount, lib.GetEnginePairName));
            Assert.Equal(new[] { "英語", "日本語" }, Names(lib.EngineSourceCount, lib.GetEngineSourceName));
            Assert.Equal(new[] { "英語", "日本語" }, Names(lib.EngineTargetCount, lib.GetEngineTargetName));

            // With false, all four pairs appear in installed order, and each language appears
            // once, in order of first appearance.
            Assert.True(lib.InitializeEngines(false));
            Assert.Equal(new[] { "英語から日本語", "日本語から英語", "英語から韓国語", "韓国語から英語" }, Names(lib.EnginePairCount, lib.GetEnginePairName));
            Assert.Equal(new[] { "英語", "日本語", "韓国語" }, Names(lib.EngineSourceCount, lib.GetEngineSourceName));
            Assert.Equal(new[] { "英語", "日本語", "韓国語" }, Names(lib.EngineTargetCount, lib.GetEngineTargetName));

            // Every pair gets the same three styles from the helper, shown here by their display
            // names.
            Assert.True(lib.InitializeStyles());
            Assert.Equal(new[] { "標準", "です・ます調", "である調" }, Names(lib.EngineStyleCount, lib.GetEngineStyleName));
        }

        [Fact]
        public void InitializeEngines_FallsBackWhenSelectedPairIsNotAvailable()
        {
            CommonLib lib = new CommonLib();
            lib.LoadEngineStatus("Tests");
            // Japanese to Korean is not installed, so InitializeEngines replaces the pair, source
            // and target with English to Japanese.
            lib.CurrentEnginePair = "Japanese to Korean";
            lib.CurrentEngineSource = "Japanese";
            lib.CurrentEngineTarget = "Korean";

            lib.InitializeEngines(false);
            Assert.Equal("English to Japanese", lib.CurrentEnginePair);
            Assert.Equal("English", lib.CurrentEngineSource);
            Assert.Equal("Japanese", lib.CurrentEngineTarget);

            // The fallback happens with true as well; Japanese to Chinese is in neither the
            // restricted list nor the full one.
            lib.CurrentEnginePair = "Japanese to Chinese";
            lib.InitializeEngines(true);
            Assert.Equal("English to Japanese", lib.CurrentEnginePair);
            Assert.Equal("English", lib.CurrentEngineSource);
        }

        [Fact]
        public void InitializeStyles_GivesNoStylesForPairNotInstalledAndFirstStyleWhenEmpty()
        {
            CommonLib lib = Initialized("Tests");
            // The Tests subkey holds no saved style, so InitializeStyles picks the pair's first
            // style.
            Assert.Equal("Standard", lib.CurrentEngineStyle);

            lib.CurrentEnginePair = "Korean to Japanese";
            // For a pair that is not installed, no styles are listed, yet InitializeStyles still
            // reports true.
            Assert.True(lib.InitializeStyles());
            Assert.Equal(0, lib.EngineStyleCount);
        }

        [Fact]
        public void EngineChoice_SelectsPairSourceTargetAndStyle()
        {
            CommonLib lib = Initialized("Tests");

            // Choosing a pair, source or target clears the style, so each step first sets style
            // index 1 and then expects an empty style.
            lib.SetEngineStyleIndex(1);
            lib.SetEnginePairIndex(2);
            Assert.Equal("English to Korean", lib.CurrentEnginePair);
            Assert.Equal("English", lib.CurrentEngineSource);
            Assert.Equal("Korean", lib.CurrentEngineTarget);
            Assert.Equal("", lib.CurrentEngineStyle);
            Assert.Equal(2, lib.SelectedEnginePair);

            lib.SetEngineStyleIndex(1);
            // Source index 2 is Korean; with the target still Korean, the pair becomes Korean to
            // Korean, which is not installed, so EngineAvailable is false.
            lib.SetEngineSourceIndex(2);
            Assert.Equal("Korean to Korean", lib.CurrentEnginePair);
            Assert.Equal("", lib.CurrentEngineStyle);
            Assert.False(lib.EngineAvailable);

            lib.SetEngineStyleIndex(1);
            // Target index 0 is English, giving Korean to English, the fourth installed pair, so
            // the indexes are 3, 2 and 0.
            lib.SetEngineTargetIndex(0);
            Assert.Equal("Korean to English", lib.CurrentEnginePair);
            Assert.Equal("", lib.CurrentEngineStyle);
            Assert.True(lib.EngineAvailable);
            Assert.Equal(3, lib.SelectedEnginePair);
            Assert.Equal(2, lib.SelectedEngineSource);
            Assert.Equal(0, lib.SelectedEngineTarget);

            lib.SetEngineStyleIndex(2);
            Assert.Equal("Plain", lib.CurrentEngineStyle);
            Assert.Equal(2, lib.SelectedEngineStyle);

            // Unlike SetEnginePairIndex, the Outlook variant keeps the style: pair index 1 gives
            // Japanese to English, and Plain stays.
            lib.SetEnginePairIndexOutlook(1);
            Assert.Equal("Japanese to English", lib.CurrentEnginePair);
            Assert.Equal("Japanese", lib.CurrentEngineSource);
            Assert.Equal("Plain", lib.CurrentEngineStyle);
        }

        [Fact]
        public void SaveEngineStatus_IsLoadedUnderTheSameSubkey()
        {
            // Passing false lets a missing subkey pass without an exception; deleting it first
            // means only the status written in this test can be read back.
            Registry.CurrentUser.DeleteSubKeyTree(fStatusKey + @"\Saved", false);
            CommonLib lib = Initialized("Saved");
            // Index 3 is Korean to English; its styles are listed again before style 1, Polite, is
            // chosen.
            lib.SetEnginePairIndex(3);
            lib.InitializeStyles();
            lib.SetEngineStyleIndex(1);
            lib.SaveEngineStatus("Saved");

            // A new instance loading the same subkey gets back the pair, source, target and style.
            CommonLib loaded = Initialized("Saved");
            Assert.Equal("Korean to English", loaded.CurrentEnginePair);
            Assert.Equal("Korean", loaded.CurrentEngineSource);
            Assert.Equal("English", loaded.CurrentEngineTarget);
            Assert.Equal("Polite", loaded.CurrentEngineStyle);
        }

        [Fact]
        public void LoadEngineStatus_WithNothingSaved_GivesEnglishToJapanese()
        {
            Registry.CurrentUser.DeleteSubKeyTree(fStatusKey + @"\NothingSaved", false);
            CommonLib lib = Initialized("Tests");
            // Another pair is selected first, so the values checked after loading can only come
            // from LoadEngineStatus.
            lib.SetEnginePairIndex(1);

            lib.LoadEngineStatus("NothingSaved");
            Assert.Equal("English to Japanese", lib.CurrentEnginePair);
            Assert.Equal("English", lib.CurrentEngineSource);
            Assert.Equal("Japanese", lib.CurrentEngineTarget);
            Assert.Equal("", lib.CurrentEngineStyle);
        }

        [Fact]
        public void Config_IsSetAndRead()
        {
            Registry.CurrentUser.DeleteSubKeyTree(fStatusKey + @"\Config", false);
            CommonLib lib = new CommonLib();
            // value starts as 0, so reading 1 shows GetConfig replaced it with the stored setting.
            string value = "0";

            lib.SetConfig("PopupSearch", "1");
            lib.GetConfig("PopupSearch", ref value);
            Assert.Equal("1", value);
        }

        [Fact]
        public void ProductInfo_IsReadFromInstalledProduct()
        {
            // The ProductInfo value is written to the run's own machine-wide registry before a
            // CommonLib is created to read it.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(fProductKey + @"\ProductInfo"))
            {
                key.SetValue("ProductName", "コリャ英和");
            }
            CommonLib lib = new CommonLib();

            string name = "";
            lib.GetProductName("ProductName", ref name);
            Assert.Equal("コリャ英和", name);

            string value = "";
            // InstalledInfo returns 1 when the value is found and puts it in the ref argument.
            Assert.Equal(1, lib.InstalledInfo("KoryaV22J", "ProductName", ref value));
            Assert.Equal("コリャ英和", value);

            string[] products = null;
            // GetSubKeyNames returns 1 and fills products with the product key names it found.
            Assert.Equal(1, lib.GetSubKeyNames(ref products));
            Assert.Contains("KoryaV22J", products, StringComparer.OrdinalIgnoreCase);
        }

        [Fact]
        public void ProductInfo_WhereProductKeyIsMissing_LeavesValuesAndHelpFails()
        {
            // Removing the whole vendor key makes each lookup fail: InstalledInfo and
            // GetSubKeyNames return 0, and every ref argument keeps its earlier contents.
            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\DalleTia_Corp", false);
            CommonLib lib = new CommonLib();

            string value = "kept";
            Assert.Equal(0, lib.InstalledInfo("KoryaV22J", "ProductName", ref value));
            lib.GetProductName("ProductName", ref value);
            Assert.Equal("kept", value);

            string[] products = { "kept" };
            Assert.Equal(0, lib.GetSubKeyNames(ref products));
            Assert.Equal(new[] { "kept" }, products);

            // Without the product key there is no install folder, so help is expected to fail; the
            // test that writes InstallFolder expects success.
            Assert.False(lib.LaunchHtmlHelp(@"\Help.chm", "index.htm"));
        }

        [Fact]
        public void SetChromeNativeMessage_RegistersTheHost()
        {
            Registry.CurrentUser.DeleteSubKeyTree(fChromeHostKey, false);
            // The manifest path is expected as the default (empty-named) value of the host key
            // under HKEY_CURRENT_USER, where Chrome looks up native messaging hosts.
            new CommonLib().SetChromeNativeMessage("/opt/korya/host.json");

            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(fChromeHostKey))
            {
                Assert.Equal("/opt/korya/host.json", key.GetValue(""));
            }
        }

        [Fact]
        public void CancelDialog_ShowsSelectedPairAndIsNotCancelled()
        {
            CommonLib lib = Initialized("Tests");
            // Pair index 1 is Japanese to English, whose display name the cancel dialog receives.
            lib.SetEnginePairIndex(1);

            Assert.Equal("ShowCancelDialog(日本語から英語)", Output(() => Assert.True(lib.ShowCancelDialog())));
            lib.SyncTranslate("Hello.");
            // The helper's bCancel reads 1, so IsCancel stays false, and the translation counts as
            // successful.
            Assert.False(lib.IsCancel());
            Assert.False(lib.IsTranslationOK());
            Assert.Equal("HideCancelDialog()", Output(() => Assert.True(lib.HideCancelDialog())));

            // For a pair that is not installed, ShowCancelDialog returns false and writes nothing.
            lib.CurrentEnginePair = "Korean to Japanese";
            Assert.Equal("", Output(() => Assert.False(lib.ShowCancelDialog())));
        }

        [Fact]
        public void Applets_StartWithProgIDTextPairAndStyle()
        {
            CommonLib lib = Initialized("Tests");

            // Each launcher passes its own ProgID to LaunchKoryaAppletEx together with the text,
            // pair and style; only LaunchTranslationViewer2 passes a mode of its own, and SendToTA
            // starts the same applet as LaunchTranslationAssistant.
            Assert.Equal("LaunchKoryaAppletEx(K22JTranslationAssistant.Application, 0" + fAppletArguments, Output(() => Assert.True(lib.LaunchTranslationAssistant("Hello."))));
            Assert.Equal("LaunchKoryaAppletEx(K22JTranslatorAssistantLight.Application, 0" + fAppletArguments, Output(() => Assert.True(lib.LaunchTranslationViewer("Hello."))));
            Assert.Equal("LaunchKoryaAppletEx(K22JTranslatorAssistantLight.Application, 1" + fAppletArguments, Output(() => Assert.True(lib.LaunchTranslationViewer2("Hello.", 1))));
            Assert.Equal("LaunchKoryaAppletEx(K22JDictionaryBrowserLight.Application, 0" + fAppletArguments, Output(() => Assert.True(lib.LaunchDictionaryViewer("Hello."))));
            Assert.Equal("LaunchKoryaAppletEx(K22JSearchTranslator.Application, 0" + fAppletArguments, Output(() => Assert.True(lib.LaunchSearchTranslation("Hello."))));
            Assert.Equal("LaunchKoryaAppletEx(K22JTranslationAssistant.Application, 0" + fAppletArguments, Output(() => Assert.True(lib.SendToTA("Hello."))));
        }

        [Fact]
        public void StyleManagerAndPreferences_StartWithSelectedPairAndStyle()
        {
            CommonLib lib = Initialized("Tests");

            // The style manager gets a window handle of 0 and mode 0 with the selected pair and
            // style; the text does not appear in the output.
            Assert.Equal("ShowTranslationStyleManager(0, 0, English to Japanese, Standard)", Output(() => Assert.True(lib.LaunchStyleManager("Hello."))));
            Assert.Equal("EditProductPreferences()", Output(() => Assert.True(lib.LaunchFontPrefsEditor())));
        }

        [Fact]
        public void LaunchAddinSpeech_SpeaksTheText()
        {
            CommonLib lib = Initialized("Tests");

            // The text goes to the speech helper unchanged.
            Assert.Equal("LVSpeechWithSelectLanguage(Hello.)", Output(() => Assert.True(lib.LaunchAddinSpeech("Hello."))));
        }

        [Fact]
        public void EmptyText_StartsNothing()
        {
            CommonLib lib = Initialized("Tests");

            // Empty text makes both calls return true without calling a helper, so nothing is
            // written.
            Assert.Equal("", Output(() => Assert.True(lib.SendToTA(""))));
            Assert.Equal("", Output(() => Assert.True(lib.LaunchAddinSpeech(""))));
        }

        [Fact]
        public void LaunchHtmlHelp_OpensHelpFromInstallFolder()
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(fProductKey))
            {
                // Only InstallFolder is written; with it present, LaunchHtmlHelp is expected to
                // succeed.
                key.SetValue("InstallFolder", @"C:\Program Files\KoryaV22J");
            }

            Assert.True(new CommonLib().LaunchHtmlHelp(@"\Help.chm", "index.htm"));
        }

        [Fact]
        public void GetSharedFontName_GivesFontsOfSelectedPair()
        {
            CommonLib lib = Initialized("Tests");
            // Index 3 is Korean to English, so the helper looks up Batang for Korean and Times New
            // Roman for English by position in its font table.
            lib.SetEnginePairIndex(3);

            string src, dst;
            Assert.True(lib.GetSharedFontName(out src, out dst));
            Assert.Equal("Batang", src);
            Assert.Equal("Times New Roman", dst);
        }

        [Fact]
        public void IsDoubleBytesLanguage_IsTrueForJapaneseChineseAndKorean()
        {
            // A fresh instance with no engines initialized is used, so the answer rests on the
            // language name alone.
            CommonLib lib = new CommonLib();

            Assert.True(lib.IsDoubleBytesLanguage("Japanese"));
            Assert.True(lib.IsDoubleBytesLanguage("Chinese"));
            Assert.True(lib.IsDoubleBytesLanguage("ChineseS"));
            Assert.True(lib.IsDoubleBytesLanguage("ChineseT"));
            Assert.True(lib.IsDoubleBytesLanguage("Korean"));
            Assert.False(lib.IsDoubleBytesLanguage("English"));
        }
    }
}
