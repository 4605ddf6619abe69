using System;
using System.Collections.Generic;
using System.Linq;
using CrossCutting.Settings;
using Domain.Entities;
using Domain.Enums;

namespace Domain.Rules
{
    /// <summary>
    /// Critério de desempate. <see cref="Medir"/> calcula o desempenho de cada atleta no critério e
    /// <see cref="MenorVence"/> diz de que lado está o vencedor — "maior vence" em quase todos os critérios,
    /// e "menor vence" apenas no passo 6 (acúmulo de infrações).
    /// </summary>
    public sealed record CriterioDeDesempate
    {
        /// <summary>
        /// Reported as the reason for the win when this criterion is the first one that separates
        /// the athletes.
        /// </summary>
        public MotivoVitoriaEnum Motivo { get; init; }

        /// <summary>Devolve <c>(azul, vermelho)</c> — acertos válidos do critério, infrações ou socos.</summary>
        public Func<CurrentMatch, (int Azul, int Vermelho)> Medir { get; init; }

        /// <summary>
        /// <see langword="false"/> (padrão) — maior medida vence. <see langword="true"/> — menor medida vence
        /// (passo 6, infrações).
        /// </summary>
        public bool MenorVence { get; init; }

        /// <summary>
        /// MenorVence defaults to false, so a criterion only counts "fewer wins" when it says so
        /// explicitly.
        /// </summary>
        public CriterioDeDesempate(
            MotivoVitoriaEnum Motivo,
            Func<CurrentMatch, (int Azul, int Vermelho)> Medir,
            bool MenorVence = false)
        {
            this.Motivo = Motivo;
            this.Medir = Medir;
            this.MenorVence = MenorVence;
        }

        public void Deconstruct(
            out MotivoVitoriaEnum Motivo,
            out Func<CurrentMatch, (int Azul, int Vermelho)> Medir,
            out bool MenorVence)
        {
            Motivo = this.Motivo;
            Medir = this.Medir;
            MenorVence = this.MenorVence;
        }
    }

    /// <summary>
    /// Uma linha de diagnóstico de <see cref="DecisaoDeDesempate"/>: o que cada atleta acumulou em um
    /// critério, na ordem em que ele é avaliado.
    /// </summary>
    public sealed record LinhaDeCriterio(
        MotivoVitoriaEnum Motivo,
        int Azul,
        int Vermelho,
        bool MenorVence,
        bool Decisiva);

    /// <summary>
    /// Aplica os critérios de desempate na ordem: pontos válidos, técnica, cabeça, tronco, punho,
    /// Gam-Jeom e, por fim, os golpes efetivamente aplicados.
    /// </summary>
    public static class AvaliadorDeDesempate
    {
        /// <summary>
        /// Ordem em que os critérios são avaliados.
        /// </summary>
        public static IReadOnlyList<MotivoVitoriaEnum> OrdemDosCriterios =>
            Ordem.Select(criterio => criterio.Motivo).ToList();

        /// <summary>Compatibilidade com chamadas que só precisam do resultado decidido.</summary>
        public static (AthleteWinnerEnum? Vencedor, MotivoVitoriaEnum Motivo) Avaliar(CurrentMatch partida)
        {
            DecisaoDeDesempate decisao = Decidir(partida);

            return (decisao.Vencedor, decisao.Motivo);
        }

        /// <summary>
        /// Percorre os critérios em ordem e retorna o primeiro em que os atletas se desempatam, junto do
        /// detalhe de todos eles. Se nenhum separar os dois, o vencedor fica nulo e o motivo é
        /// <see cref="MotivoVitoriaEnum.NaoInformado"/>.
        /// </summary>
        public static DecisaoDeDesempate Decidir(CurrentMatch partida)
        {
            // Fails fast here, before any Medir delegate could dereference a null match.
            ArgumentNullException.ThrowIfNull(partida);

            var detalhamento = new List<LinhaDeCriterio>(Ordem.Count);
            AthleteWinnerEnum? vencedor = null;
            MotivoVitoriaEnum motivoDecisivo = MotivoVitoriaEnum.NaoInformado;

            // Every criterion is measured even after a winner is found, so the breakdown always
            // has one line per criterion and exactly one line marked decisive, or none.
            foreach (CriterioDeDesempate criterio in Ordem)
            {
                (int azul, int vermelho) = criterio.Medir(partida);

                bool decisivo = false;
                // A tie on this criterion passes the decision to the next one. Only the first
                // unequal criterion decides the match.
                if (vencedor is null && azul != vermelho)
                {
                    // For example, with Gam-Jeom at blue 2 and red 1, red wins, because fewer
                    // penalties win.
                    bool azulVenceNoCriterio = criterio.MenorVence ? azul < vermelho : azul > vermelho;
                    vencedor = azulVenceNoCriterio ? AthleteWinnerEnum.Blue : AthleteWinnerEnum.Red;
                    motivoDecisivo = criterio.Motivo;
                    decisivo = true;
                }

                detalhamento.Add(new LinhaDeCriterio(criterio.Motivo, azul, vermelho, criterio.MenorVence, decisivo));
            }

            // If every criterion ties, the winner is null and the reason stays NaoInformado.
            return new DecisaoDeDesempate(vencedor, motivoDecisivo, detalhamento);
        }

        private static int Contar(List<HitEnum> golpes, HitEnum tipo) => golpes.Count(golpe => golpe == tipo);

        /// <summary>
        /// Weights each technique by the base points plus the technique points for its area. For
        /// example, with BodyPoints 2 and BodyTechPoints 2, HeadPoints 3 and HeadTechPoints 2, two
        /// body techniques and one head technique give 2*4 + 1*5 = 13.
        /// </summary>
        private static int PontosDeTecnica(List<HitEnum> golpes)
        {
            // The weights are read from the global rules on every call, so a rule change affects
            // the next decision.
            GlobalRules regras = GlobalRules.GetInstance();

            int pesoCabeca = regras.HeadPoints + regras.HeadTechPoints;
            int pesoTronco = regras.BodyPoints + regras.BodyTechPoints;

            int tecnicasDeTronco = Contar(golpes, HitEnum.BodyTech);
            int tecnicasDeCabeca = Contar(golpes, HitEnum.HeadTech);

            // Se nenhum peso configurado for positivo, cada técnica vale um ponto.
            if (pesoCabeca <= 0 && pesoTronco <= 0)
                return tecnicasDeTronco + tecnicasDeCabeca;

            return (tecnicasDeTronco * pesoTronco) + (tecnicasDeCabeca * pesoCabeca);
        }

        /// <summary>
        /// The order of this list is the tie-break order, and OrdemDosCriterios reflects it too.
        /// Reordering the entries changes who wins.
        /// </summary>
        private static readonly IReadOnlyList<CriterioDeDesempate> Ordem =
        [
            // 1) Pontos válidos.
            new CriterioDeDesempate(
                MotivoVitoriaEnum.MaisPontos,
                partida => (partida.TotalBluePoints, partida.TotalRedPoints)),

            // 2) Técnica.
            new CriterioDeDesempate(
                MotivoVitoriaEnum.DesempatePorTecnica,
                partida => (PontosDeTecnica(partida.BlueHits), PontosDeTecnica(partida.RedHits))),

            // 3) Cabeça.
            new CriterioDeDesempate(
                MotivoVitoriaEnum.DesempatePorCabeca,
                partida => (Contar(partida.BlueHits, HitEnum.Head), Contar(partida.RedHits, HitEnum.Head))),

            // 4) Tronco.
            new CriterioDeDesempate(
                MotivoVitoriaEnum.DesempatePorTronco,
                partida => (Contar(partida.BlueHits, HitEnum.Body), Contar(partida.RedHits, HitEnum.Body))),

            // 5) Punho.
            new CriterioDeDesempate(
                MotivoVitoriaEnum.DesempatePorPunho,
                partida => (Contar(partida.BlueHits, HitEnum.Punch), Contar(partida.RedHits, HitEnum.Punch))),

            // 6) Infrações (Gam-Jeom) — penalidade, vence o que acumulou menos.
            new CriterioDeDesempate(
                MotivoVitoriaEnum.DesempatePorGamJeom,
                partida => (partida.BlueGamJeom, partida.RedGamJeom),
                MenorVence: true),

            // 7) Decisão de última instância: o total de golpes aplicados (Hit).
            new CriterioDeDesempate(
                MotivoVitoriaEnum.DesempatePorGolpes,
                partida => (Contar(partida.BlueHits, HitEnum.Hit), Contar(partida.RedHits, HitEnum.Hit))),
        ];
    }
}
