using Domain.Enums;

namespace Domain.Rules;

// Resultado do desempate: vencedor do embate (null quando o round acaba
// empatado), motivo e demonstrativo por critério.
public sealed record DecisaoDeDesempate(
    AthleteWinnerEnum? Vencedor,
    MotivoVitoriaEnum Motivo,
    IReadOnlyList<LinhaDeCriterio> Linhas)
{
    /// <summary>
    /// Factory for a result with no criteria: no winner, reason NaoInformado and an empty table, so
    /// TemResumo is false and EhEmpateTotal is true.
    /// </summary>
    public static DecisaoDeDesempate SemCriterios() => new(null, MotivoVitoriaEnum.NaoInformado, Array.Empty<LinhaDeCriterio>());

    public bool TemResumo => Linhas.Count > 0;

    public bool EhEmpateTotal => Vencedor is null;
}
