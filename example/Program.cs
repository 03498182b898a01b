/*
 * Loads the engine state saved under the add-in subkey, initializes engines and styles, prints
 * each engine pair's display name and the current selection, translates every command-line
 * argument, then saves the state back.
 */
using System;
using CommonLibrary;

namespace Example
{
    /// <summary>
    /// アドインと同じ手順でCommonLibを使い、引数の文を翻訳する
    /// </summary>
    class Program
    {
        // エンジン状態を保存するアドインのサブキー
        private const string fAddinName = "Example";

        static void Main(string[] args)
        {
            CommonLib lib = new CommonLib();
            lib.LoadEngineStatus(fAddinName);
            // false lists every installed pair; in the tests, true limits the list to the English
            // and Japanese pairs.
            lib.InitializeEngines(false);
            lib.InitializeStyles();

            for (int i = 0; i < lib.EnginePairCount; i++)
            {
                Console.WriteLine(lib.GetEnginePairName(i));
            }
            Console.WriteLine("Selected: " + lib.CurrentEnginePair + ", " + lib.CurrentEngineStyle);

            foreach (string text in args)
            {
                Console.WriteLine(lib.SyncTranslate(text));
            }

            lib.SaveEngineStatus(fAddinName);
        }
    }
}
