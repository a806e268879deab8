// Stand-in for the host: the game's localization (Localization): localized texts and the text
// table they are looked up in.
namespace Localization
{
    public class LocalizedText
    {
        public uint Id;

        public string UntranslatedText;

        public static implicit operator LocalizedText(uint id) => new() { Id = id };

        public override string ToString() => UntranslatedText ?? Text.Get(Id);
    }

    public static class Text
    {
        /// <summary>The texts by id that the stand-in game knows.</summary>
        public static readonly Dictionary<uint, string> Texts = new();

        public static string Get(uint id) => Texts.TryGetValue(id, out var text) ? text : $"[{id}]";

        public static string Format(uint id, params Il2CppSystem.Object[] args) => string.Format(Get(id), args);
    }
}
