using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Threading;

namespace ExcelAddin.Commons
{
    /// <summary>
    /// An ObservableCollection that timer threads may change while UI lists are bound to it:
    /// change notifications are raised on the synchronization context it was created on.
    /// </summary>
    public class MTObservableCollection<T> : ObservableCollection<T>
    {
        private readonly SynchronizationContext context = SynchronizationContext.Current;

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (context == null || SynchronizationContext.Current == context)
            {
                base.OnCollectionChanged(e);
            }
            else
            {
                context.Send(state => base.OnCollectionChanged(e), null);
            }
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (context == null || SynchronizationContext.Current == context)
            {
                base.OnPropertyChanged(e);
            }
            else
            {
                context.Send(state => base.OnPropertyChanged(e), null);
            }
        }
    }
}
