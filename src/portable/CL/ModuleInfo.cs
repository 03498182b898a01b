namespace DalleTia.Interfaces
{
    /// <summary>
    /// エクステンションモジュール情報
    /// </summary>
    public class ModuleInfo
    {
    }
}
