/*
 * Lists languages; None is first, so it is the enum's default value 0.
 */
namespace Framework
{
    public enum LanguageType
    {
        None,
        Chinese,
        TraditionalChinese,
        English,
        Japanese,
        Korean,
        German,
        Russian,
        French,
        LatinSpanish,
        BrazilianPortuguese,
        Turkish
    }
}
