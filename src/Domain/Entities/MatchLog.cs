/*
 * Records one match event with its round, clocks, source device, strike, athlete, victory reason
 * and point totals, and turns those stored values into display text. Each text property looks up
 * labels for the language currently set in GlobalRules every time it is read, so a stored entry
 * appears in whichever language is active. Enum values that are null or unmapped show as an empty
 * string. The point properties derive a scoreboard line, an absolute change and a signed change
 * from PointsAdded and the two totals.
 */
using System;
using CrossCutting.Settings.Labels.Interfaces;
using Domain.Enums;
using Domain.Rules;

namespace Domain.Entities
{
    public class MatchLog
    {
        public int Id { get; set; }
        /// <summary>
        /// FightId links the entry to its fight; the Fight navigation property is nullable and may
        /// be absent.
        /// </summary>
        public int FightId { get; set; }
        public Fight? Fight { get; set; }

        /// <summary>
        /// RoundTime is a DateTime kept apart from the event's Time, in the same way that
        /// MatchConfiguration stores its durations as DateTime.
        /// </summary>
        public DateTime Time { get; set; }
        public int Round { get; set; }
        public DateTime RoundTime { get; set; }

        /// <summary>
        /// Device and Hit are nullable; OrigemTexto and GolpeTexto return an empty string when they
        /// have no value.
        /// </summary>
        public DeviceEnum? Device { get; set; }
        public HitEnum? Hit { get; set; }

        public LogHistoryEnum History { get; set; }
        public AthleteWinnerEnum? Athlete { get; set; }

        /// <summary>
        /// MotivoVitoria is nullable, and its display text comes from TradutorDeMotivoVitoria
        /// through MotivoVitoriaTexto.
        /// </summary>
        public MotivoVitoriaEnum? MotivoVitoria { get; set; }

        /// <summary>
        /// PointsAdded is signed: the properties below treat a positive value as added points, a
        /// negative value as removed points and zero as no change.
        /// </summary>
        public int TotalBluePoints { get; set; }
        public int TotalRedPoints { get; set; }
        public int PointsAdded { get; set; }

        // Idioma atual do app — lido via GlobalRules no acesso a cada getter (não snapshotado no log)
        private static ILabelsLogDaLuta LabelsDoLog =>
            global::CrossCutting.Settings.Language.GetInstance(
                global::CrossCutting.Settings.GlobalRules.GetInstance().Language
            ).GetLabelsLogDaLuta;

        // Propriedades computadas para exibição

        // Tipo de golpe traduzido para exibição
        public virtual string GolpeTexto
        {
            get
            {
                if (!Hit.HasValue)
                    return string.Empty;

                // For example, Hit = BodyTech yields GolpeTroncoComGiro in the current language,
                // and GamJeom (99) yields GolpeGamJeom. Any value outside the seven mapped members
                // yields an empty string.
                return Hit switch
                {
                    HitEnum.Hit => LabelsDoLog.GolpeSemPonto,
                    HitEnum.Punch => LabelsDoLog.GolpeSoco,
                    HitEnum.Body => LabelsDoLog.GolpeTronco,
                    HitEnum.BodyTech => LabelsDoLog.GolpeTroncoComGiro,
                    HitEnum.Head => LabelsDoLog.GolpeCabeca,
                    HitEnum.HeadTech => LabelsDoLog.GolpeCabecaComGiro,
                    HitEnum.GamJeom => LabelsDoLog.GolpeGamJeom,
                    _ => string.Empty
                };
            }
        }

        // Atleta vencedor traduzido para exibição
        public virtual string AtletaTexto
        {
            get
            {
                // Athlete None and a null Athlete both fall through to the default arm and display
                // as an empty string.
                return Athlete switch
                {
                    AthleteWinnerEnum.Blue => LabelsDoLog.AtletaAzul,
                    AthleteWinnerEnum.Red => LabelsDoLog.AtletaVermelho,
                    _ => string.Empty
                };
            }
        }

        // Dispositivo de origem traduzido para exibição
        public virtual string OrigemTexto
        {
            get
            {
                if (!Device.HasValue)
                    return string.Empty;

                // Each of the seven DeviceEnum members maps to its own source label; for example,
                // Judge2 (6) shows OrigemJuiz2.
                return Device switch
                {
                    DeviceEnum.BlueBody => LabelsDoLog.OrigemTroncoAzul,
                    DeviceEnum.RedBody => LabelsDoLog.OrigemTroncoVermelho,
                    DeviceEnum.BlueHead => LabelsDoLog.OrigemCabecaAzul,
                    DeviceEnum.RedHead => LabelsDoLog.OrigemCabecaVermelha,
                    DeviceEnum.Judge1 => LabelsDoLog.OrigemJuiz1,
                    DeviceEnum.Judge2 => LabelsDoLog.OrigemJuiz2,
                    DeviceEnum.Judge3 => LabelsDoLog.OrigemJuiz3,
                    _ => string.Empty
                };
            }
        }

        // Tipo de evento traduzido para exibição
        public virtual string EventoTexto
        {
            get
            {
                // The current language's labels are read into a local before the switch. History
                // is not nullable, so a value with no member, such as 0, reaches the default arm
                // and displays as empty.
                var labels = LabelsDoLog;
                return History switch
                {
                    LogHistoryEnum.RoundStarted => labels.EventoRoundIniciado,
                    LogHistoryEnum.RoundPaused => labels.EventoRoundPausado,
                    LogHistoryEnum.RoundRunning => labels.EventoRoundRetomado,
                    LogHistoryEnum.RoundKyeShiTime => labels.EventoKyeShi,
                    LogHistoryEnum.MatchRestTime => labels.EventoDescanso,
                    LogHistoryEnum.Joystick => labels.EventoJoystick,
                    LogHistoryEnum.Hardware => labels.EventoSensor,
                    LogHistoryEnum.AddScoreboard => labels.EventoPontoNaMesa,
                    LogHistoryEnum.RemoveScoreboard => labels.EventoCorrecaoNaMesa,
                    LogHistoryEnum.HardwareDisconnected => labels.EventoHardwareDesconectado,
                    LogHistoryEnum.EndRound => labels.EventoFimDeRound,
                    LogHistoryEnum.EndMatch => labels.EventoFimDeLuta,
                    LogHistoryEnum.RoundWinner => labels.EventoVencedorDoRound,
                    LogHistoryEnum.MatchWinner => labels.EventoVencedorDaLuta,
                    _ => string.Empty
                };
            }
        }

        // Motivo da vitória traduzido para exibição
        public virtual string MotivoVitoriaTexto
        {
            get
            {
                // This property builds the victory-reason label set directly, using the same
                // GlobalRules language that LabelsDoLog uses.
                var labels = global::CrossCutting.Settings.Language.GetInstance(global::CrossCutting.Settings.GlobalRules.GetInstance().Language).GetLabelsMotivoVitoria;
                // Turning MotivoVitoria into text, including when it is null, is left entirely to
                // TradutorDeMotivoVitoria.Traduzir.
                return TradutorDeMotivoVitoria.Traduzir(this.MotivoVitoria, labels);
            }
        }

        // Scoreboard mostrando Vermelho x Azul
        public virtual string Scoreboard => $"RED   {TotalRedPoints} x {TotalBluePoints}   BLUE";

        // Pontos adicionados em valor absoluto
        public virtual int PointsAddedAbsolute => Math.Abs(PointsAdded);

        // Pontos adicionados com sinal (+ ou -)
        public virtual string PointsAddedWithSign
        {
            get
            {
                // For example, 3 gives "+3", and -2 gives "-2" because the minus sign comes with
                // the number. Zero gives an empty string, which matches HasPointsChanged being
                // false.
                if (PointsAdded > 0)
                    return $"+{PointsAdded}";
                else if (PointsAdded < 0)
                    return $"{PointsAdded}";
                else
                    return "";
            }
        }

        // Verifica se houve mudança de pontos
        public virtual bool HasPointsChanged => PointsAdded != 0;
    }
}
