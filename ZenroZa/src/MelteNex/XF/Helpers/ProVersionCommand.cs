/*
 * Typed command wrappers: ProVersionCommand<T> casts the untyped command parameter to T before
 * passing it to the supplied execute and canExecute delegates.
 */
using System;
using Xamarin.Forms;

namespace MelteNex.XF.Helpers
{
    public partial class ProVersionCommand : Command
    {
    }

    public class ProVersionCommand<T> : ProVersionCommand
    {
        public ProVersionCommand(Action<T> execute)
            : base(obj => execute((T) obj))
        {
        }

        public ProVersionCommand(Action<T> execute, Func<T, bool> canExecute)
            : base(obj => execute((T) obj), obj => canExecute((T) obj))
        {
        }
    }
}
