using System.Windows.Threading;
using CrossCutting.Settings;
using Domain.Entities;
using Domain.Enums;
using Service;

namespace Tests.Partida;

/// <summary>
/// Base of the match tests: builds the real classes as the program does, pumps the stand-in
/// dispatcher's loop and puts the shared static state back afterwards.
/// </summary>
public abstract class TesteDePartida : IDisposable
{
    protected static SerialConnection Placa => SerialConnection.GetInstance(0);

    private readonly List<MatchServiceBase> _servicos = new();

    static TesteDePartida()
    {
        // Each test blocks its thread in the dispatcher's loop while frames and delayed resets
        // arrive on pool threads, so the pool must not wait to grow.
        ThreadPool.SetMinThreads(16, 16);
    }

    protected TesteDePartida()
    {
        MatchServiceBase.RequestRoundWinner = null;
        GlobalRules.GetInstance().RestaurarPontuacaoPadrao();
        Placa.SetBodyEnabled(true);
        Placa.SetHeadEnabled(true);
    }

    protected static MatchConfiguration Configuracao(int rounds = 3, int segundosDeRound = 2) => new()
    {
        DifferentialScore = 12,
        MaxGamJeom = 5,
        Rounds = rounds,
        RoundTime = default(DateTime).AddSeconds(segundosDeRound),
        KyeShiTime = default(DateTime).AddSeconds(1),
        RestTime = default(DateTime).AddSeconds(1),
        GoldenRoundTime = default(DateTime).AddSeconds(2),
        BodyLevel = 20,
        HeadLevel = 20,
        GamJeomLateSeconds = 0
    };

    protected T Servico<T>(CurrentMatch partida) where T : MatchServiceBase
    {
        var servico = (T)Activator.CreateInstance(typeof(T), partida, false)!;
        _servicos.Add(servico);
        return servico;
    }

    protected static void Rodar(int milissegundos) => Dispatcher.RunFor(TimeSpan.FromMilliseconds(milissegundos));

    /// <summary>Pumps the loop until the condition holds, failing after the limit.</summary>
    protected static void RodarAte(Func<bool> condicao, int limiteMs = 6000)
    {
        var fim = DateTime.Now.AddMilliseconds(limiteMs);
        while (!condicao())
        {
            Assert.True(DateTime.Now < fim, "a condição não foi atingida a tempo");
            Rodar(20);
        }
    }

    /// <summary>A receiver frame, as the board's reading hands it to the observers.</summary>
    protected static void Quadro(int valor, DeviceEnum dispositivo)
    {
        Placa.Notify(new FrameRecept { Value = valor, Device = dispositivo, Battery = 90 });
        Rodar(100);
    }

    public virtual void Dispose()
    {
        foreach (var servico in _servicos)
            servico.Dispose();
        MatchServiceBase.RequestRoundWinner = null;
        GlobalRules.GetInstance().RestaurarPontuacaoPadrao();
    }
}
