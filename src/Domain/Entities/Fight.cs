/*
 * Record of one fight: match number, both athletes' names, codes and logos, creation time, an
 * active flag and its MatchLog entries, which start as an empty list.
 */
namespace Domain.Entities
{
    public class Fight
    {
        public int Id { get; set; }
        public string MatchNumber { get; set; }
        public string? BlueAthleteName { get; set; }
        public string? RedAthleteName { get; set; }
        public string? BlueSigla { get; set; }
        public string? RedSigla { get; set; }
        public byte[]? BlueLogoAcademia { get; set; }
        public byte[]? RedLogoAcademia { get; set; }
        public DateTime CreatedAt { get; set; }
        public bool IsActive { get; set; }
        public ICollection<MatchLog> MatchLogs { get; set; } = new List<MatchLog>();
    }
}
