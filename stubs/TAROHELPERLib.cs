// Stand-in for the translation product's TAROHELPERLib COM server (HelperCom): its speech is another
// program, and COM does not exist under Mono; this is not part of CommonLib. It writes the call to standard output.
using System;

namespace TAROHELPERLib
{
    /// <summary>
    /// 読み上げヘルパー
    /// </summary>
    public class HelperCom
    {
        public void LVSpeechWithSelectLanguage(string text)
        {
            Console.WriteLine("LVSpeechWithSelectLanguage({0})", text);
        }
    }
}
