using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace DaltaLia.UI.Control
{
    /// <summary>
    /// Interaction logic for SendCompleteControl.xaml
    /// </summary>
    public partial class SendCompleteControl : UserControl, System.ComponentModel.INotifyPropertyChanged
    {
        public SendCompleteControl()
        {           
            InitializeComponent();
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        private Visibility finishVis = Visibility.Visible;
        private Visibility progressVis = Visibility.Collapsed;

        public Visibility FinishVisibility
        {
            get
            {
                return finishVis;
            }
            set
            {
                finishVis = value;
                // update binding
                RaisePropertyChanged();
            }
        }

        public void setProgressDescription(string p)
        {
            // Null clears the label instead of leaving the previous text.
            if (p == null) progressInfo.Content = "";
            else
                progressInfo.Content = p;
        }

        // percentage 0-100
        public void setProgress(int percentage)
        {
            progressStatus.Value = percentage;
        }

        public void resetProgress()
        {
            progressStatus.Value = 0;
            setProgressDescription(null);
        }

        public Visibility ProgressVisibility
        {
            get
            {
                return progressVis;
            }
            set
            {
                // reset on visibility change
                if (value == Visibility.Visible)
                    resetProgress();
                progressVis = value;
                RaisePropertyChanged();
            }
        }

        protected void RaisePropertyChanged([CallerMemberName] string caller = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(caller));
            }
        }        
    }
}
