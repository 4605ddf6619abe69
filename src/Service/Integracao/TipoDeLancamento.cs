namespace Service.Integracao
{
    /// <summary>Tipo de lançamento registrado no placar.</summary>
    public enum TipoDeLancamento
    {
        /// <summary>Ponto comum na luta.</summary>
        Ponto = 0,
        /// <summary>Penalidade (Gam-Jeom).</summary>
        Penalidade,
        /// <summary>Lançamento decorrente de vídeo/replay.</summary>
        VideoReplay,
        /// <summary>Declaração do vencedor da luta.</summary>
        Vencedor,
        /// <summary>Exclusão de um ponto já registrado.</summary>
        PontoRemovido,
        /// <summary>Exclusão de uma penalidade já registrada.</summary>
        PenalidadeRemovida,
        /// <summary>Gam-Jeom registrado tardiamente.</summary>
        GamJeomTardio,
        /// <summary>Encerramento de um round.</summary>
        RoundEncerrado,
    }
}
