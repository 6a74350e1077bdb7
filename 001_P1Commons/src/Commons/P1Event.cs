using Microsoft.Practices.Prism.PubSubEvents;

namespace DaltaLia.Commons
{
    /// <summary>
    /// Reports the result of an asynchronous operation to the UI, through the one aggregator of
    /// the process.
    /// </summary>
    public class P1Event : PubSubEvent<P1Operation>
    {
        private static readonly IEventAggregator eventAggregator = new EventAggregator();

        public static IEventAggregator EventAggregator
        {
            get { return eventAggregator; }
        }
    }
}
