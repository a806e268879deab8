namespace ExtraSettings.ConfigFiles;

/// <summary>
/// Which part of a terminal password a log reveals: all of it, half of it, or one character.
/// </summary>
public enum PasswordParts
{
    Full,
    FirstHalf,
    SecondHalf,
    FirstChar,
    SecondChar,
    ThirdChar,
    FourthChar,
    FifthChar,
    SixthChar,
    SeventhChar,
    EightChar
}
