/*
 * Pairs a keyword with a shader path; both stay null until assigned.
 */
namespace ExtraSettings.ConfigFiles
{
    public class ShaderDictionaryFind
    {
        public string KeyWord { get; set; }
        public string ShaderPath { get; set;}
        public ShaderDictionaryFind()
        {
        }
    }
}
