/*
 * Lists the three languages in which the application's text can be selected.
 */
namespace CrossCutting.Settings
{
    public enum LanguageEnum
    {
        Portuguese,
        English,
        Spanish
    }
}
