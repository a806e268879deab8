// Stand-in for the host: the game's SerialGenerator (global namespace), which hands out the code
// words of a level's terminals (passwords, verification codes).
public static class SerialGenerator
{
    /// <summary>The words that codes are drawn from.</summary>
    public static readonly List<string> CodeWords = new() { "ALPHA", "BRAVO", "DELTA", "ECHO", "KILO", "LIMA", "OSCAR", "SIERRA", "TANGO", "ZULU" };

    public static int Seed;

    private static System.Random random;

    private static int lastSerialNo = 500;

    /// <summary>The next serial number of a terminal or item that has none (counted from 501).</summary>
    public static int GetUniqueSerialNo() => ++lastSerialNo;

    public static string GetCodeWord()
    {
        random ??= new System.Random(Seed);
        return CodeWords[random.Next(CodeWords.Count)];
    }
}
