/*
 * Application-wide rules record: language, logo, a MatchConfiguration linked by id, point values
 * per hit type (head, body and punch, with separate technical values for head and body), a judge
 * count for confirmation and a joystick setting kept as text.
 */
using CrossCutting.Settings;
 
namespace Domain.Entities
{
    public class GlobalRulesModel
    {
        public int Id { get; set; }
        public LanguageEnum Language { get; set; }
 
        public byte[]? Logo { get; set; }
        public bool OldVersion { get; set; }
        public int MatchConfigurationId { get; set; }
        public MatchConfiguration MatchConfiguration { get; set; }
 
        public int HeadPoints { get; set; }
        public int HeadTechPoints { get; set; }
        public int BodyPoints { get; set; }
        public int BodyTechPoints { get; set; }
        public int PunchPoints { get; set; }
 
        public int JudgesCountToConfirm { get; set; }
        public string? JoystickConfig { get; set; }
    }
}
