// Stand-in for WPF's System.Windows.Application, for the Linux build of Service only.
// WPF is the host of this program and does not run here, so no application is ever current.
using System.Windows.Threading;

namespace System.Windows
{
    public class Application
    {
        public static Application? Current => null;

        public Dispatcher Dispatcher { get; } = Dispatcher.CurrentDispatcher;
    }
}
