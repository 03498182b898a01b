// Stand-in for the translation product's TranslatorAssistantLib COM server: CommonLib only names the type
// of a field, so it has no members. It is not part of CommonLib.
namespace TranslatorAssistantLib
{
    /// <summary>
    /// 翻訳助くんアプリケーション
    /// </summary>
    public class TranslationAssistantApplication
    {
    }
}
