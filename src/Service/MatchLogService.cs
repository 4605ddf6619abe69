using Data;
using Domain.Entities;
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using System.Linq;

namespace Service
{
    // Carrega a MatchLog da luta diretamente do banco, fora do estado compartilhado.
    // Cada operação cria (e descarta) seu próprio BaseContext.
    public class MatchLogService
    {
        /// <summary>
        /// Each call takes a fresh context from the factory and disposes it at the end of the
        /// method.
        /// </summary>
        private readonly System.Func<BaseContext> _fabricaContexto;

        public MatchLogService() : this(() => new BaseContext())
        {
        }

        public MatchLogService(System.Func<BaseContext> fabricaContexto)
        {
            _fabricaContexto = fabricaContexto;
        }

        // Carrega os eventos da luta na ordem em que aconteceram, sem carregar a luta inteira.
        public List<MatchLog> ObterLogsDaLuta(int fightId)
        {
            using var context = _fabricaContexto();

            // AsNoTracking is used because the results are read-only and must not be tracked by
            // the context. Ordering by Time gives the sequence in which events happened.
            return context.MatchLogs
                .AsNoTracking()
                .Where(l => l.FightId == fightId)
                .OrderBy(l => l.Time)
                .ToList();
        }

        // Informa quais das lutas pedidas já possuem eventos registrados.
        public HashSet<int> ObterLutasComLog(IEnumerable<int> fightIds)
        {
            // A null or empty input returns an empty set without opening a context. Distinct keeps
            // the list sent to the database small.
            var ids = fightIds?.Distinct().ToList() ?? new List<int>();
            if (ids.Count == 0)
            {
                return new HashSet<int>();
            }

            using var context = _fabricaContexto();

            return context.MatchLogs
                .AsNoTracking()
                .Where(l => ids.Contains(l.FightId))
                .Select(l => l.FightId)
                .Distinct()
                .ToHashSet();
        }
    }
}
