/*
 * Base view model that raises PropertyChanged, naming the calling member by default, and carries a
 * settable Page.
 */
using DorteRo.Core.Models;
using NordaVex.Helpers;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Timers;

namespace NordaVex.ViewModels
{
    public class ViewModelBase : INotifyPropertyChanged
    {
        public Page Page { get; set; }


        public event PropertyChangedEventHandler? PropertyChanged;

        public virtual void OnPropertyChanged([CallerMemberName] string? propertyName = null)
        {
            // Copying the delegate first keeps an unsubscribe between the null check and the call
            // from invoking null.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
