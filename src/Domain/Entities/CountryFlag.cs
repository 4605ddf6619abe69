/*
 * Maps a country to its flag image and code; DisplayName joins code and name, e.g. "FRA - France".
 */
namespace Domain.Entities
{
    public class CountryFlag
    {
        public string CountryName { get; set; } = string.Empty;
        public string FlagFileName { get; set; } = string.Empty; // exemplo: "brasil.png"
        public string Code { get; set; } = string.Empty;     // exemplo: "FRA"

        public string DisplayName => $"{Code} - {CountryName}";
    }
}
