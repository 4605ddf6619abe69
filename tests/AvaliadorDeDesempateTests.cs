/*
 * Checks the tie-break evaluator on matches built straight from hit lists and point counts: the
 * first unequal criterion in OrdemDosCriterios decides, every criterion comes back as a line with
 * only the deciding one marked, and a match equal on all criteria has no winner.
 */
using Domain.Entities;
using Domain.Enums;
using Domain.Rules;

namespace Tests;

public class AvaliadorDeDesempateTests
{
    /// <summary>
    /// Hits and points are set directly, without running a service, so each criterion sees exactly
    /// these values.
    /// </summary>
    private static CurrentMatch Partida(HitEnum[] azul, HitEnum[] vermelho, int pontosAzul = 0, int pontosVermelho = 0)
    {
        var partida = new CurrentMatch(new MatchConfiguration());
        partida.BlueHits.AddRange(azul);
        partida.RedHits.AddRange(vermelho);
        partida.BluePoints = pontosAzul;
        partida.RedPoints = pontosVermelho;
        return partida;
    }

    [Fact]
    public void Decidir_OPrimeiroCriterioDesigualDecideNaOrdem()
    {
        // Mesmos pontos; técnica decide antes de cabeça, mesmo o vermelho tendo mais cabeças.
        var partida = Partida([HitEnum.HeadTech], [HitEnum.Head, HitEnum.Head], pontosAzul: 6, pontosVermelho: 6);

        var decisao = AvaliadorDeDesempate.Decidir(partida);

        Assert.Equal(AthleteWinnerEnum.Blue, decisao.Vencedor);
        Assert.Equal(MotivoVitoriaEnum.DesempatePorTecnica, decisao.Motivo);
        Assert.Equal(AvaliadorDeDesempate.OrdemDosCriterios, decisao.Linhas.Select(linha => linha.Motivo));
        Assert.Equal(MotivoVitoriaEnum.DesempatePorTecnica, decisao.Linhas.Single(linha => linha.Decisiva).Motivo);

        var porPontos = AvaliadorDeDesempate.Decidir(Partida([], [HitEnum.Punch], pontosAzul: 1, pontosVermelho: 2));
        Assert.Equal((AthleteWinnerEnum.Red, MotivoVitoriaEnum.MaisPontos), (porPontos.Vencedor, porPontos.Motivo));
    }

    [Fact]
    public void Decidir_MenosGamJeomVence()
    {
        var partida = Partida([HitEnum.Body], [HitEnum.Body], pontosAzul: 0, pontosVermelho: 1);
        partida.BlueGamJeom = 1;
        partida.RedGamJeom = 2; // totais 2 x 2

        // Totals are even at 2 to 2 and each side has one body hit, so the lower gam-jeom count, 1
        // against 2, decides for blue.
        var decisao = AvaliadorDeDesempate.Decidir(partida);

        Assert.Equal(AthleteWinnerEnum.Blue, decisao.Vencedor);
        Assert.Equal(MotivoVitoriaEnum.DesempatePorGamJeom, decisao.Motivo);
    }

    [Fact]
    public void Decidir_EmpateTotalNaoTemVencedor()
    {
        // Each side has one Hit and one Punch, in different order, and 1 point, so every criterion
        // ties.
        var decisao = AvaliadorDeDesempate.Decidir(Partida([HitEnum.Hit, HitEnum.Punch], [HitEnum.Punch, HitEnum.Hit], 1, 1));

        Assert.Null(decisao.Vencedor);
        Assert.True(decisao.EhEmpateTotal);
        Assert.Equal(MotivoVitoriaEnum.NaoInformado, decisao.Motivo);
        Assert.DoesNotContain(decisao.Linhas, linha => linha.Decisiva);
    }
}
