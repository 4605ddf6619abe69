using CrossCutting.Settings;

namespace CrossCutting.Patterns.ObserverPattern
{
    /// <summary>
    /// Interface que define os componentes observáveis
    /// </summary>
    public interface ISubject
    {
        /// <summary>
        /// Adiciona um componente para ser ouvido
        /// </summary>
        /// <param name="observer">Componente observador</param>
        void Attach(IObserver observer);

        /// <summary>
        /// Remove um componente da observação
        /// </summary>
        /// <param name="observer">Componente observador</param>
        void Detach(IObserver observer);
    }

    /// <summary>
    /// Interface que define os componentes que serão observados
    /// </summary>
    public interface IObserver
    {
        /// <summary>
        /// Called by a subject for each received frame; implementers receive every frame for as
        /// long as they stay attached.
        /// </summary>
        void Update(FrameRecept frameRecept);
    }
}
