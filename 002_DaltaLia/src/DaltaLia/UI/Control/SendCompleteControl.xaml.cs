using DalleBex;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;

namespace DaltaLia.UI.Control
{
    /// <summary>
    /// Controller for Complete SendBasic Pane.
    /// Handling progresBar/Progress Part 5 in Send Sms &lt; Full &gt;
    /// Simply disabled whole form control while activate status bar
    /// Also show done button (collapsed while uploading is not finished)
    /// </summary>
    public partial class SendCompleteControl : System.Windows.Controls.UserControl, INotifyPropertyChanged
    {
        public SendCompleteControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Extra Show button for Finish Widget.
        /// </summary>
        private Visibility finishVis;

        /// <summary>
        /// finishVis starts as default(Visibility), which is Visible. The finish text shows until
        /// something sets this property.
        /// </summary>
        public Visibility FinishVisibility
        {
            get
            {
                return finishVis;
            }
            set
            {
                finishVis = value;
                RaisePropertyChanged("FinishVisibility");
            }
        }

        public void setProgressDescription(String p)
        {
            // null clears the label instead of displaying nothing bound to null.
            if (p == null)
            {
                progressInfo.Content = "";
                return;
            }
            progressInfo.Content = p;
        }
        public void setProgress(int percentage)
        {
            // The ProgressBar keeps Value within its XAML range of 0 to 100.
            progressStatus.Value = percentage;
        }

        public void resetProgress()
        {
            progressStatus.Value = 0;
            setProgressDescription(null);
        }

        /// <summary>
        /// Simulate WPF_Binding
        /// But using INotifyPropertyChanged instead
        /// 
        /// ++++++++++ PROGRESS VISIBILITY ++++++++++
        /// Display Progress and Hide Other Elements at Same Time
        /// ++++++++++ /++++++++++++++++++/ ++++++++++
        /// </summary>
        private Visibility progressVis = Visibility.Collapsed;
        /// <summary>
        /// Starts Collapsed, so the progress area is hidden until a send begins.
        /// </summary>
        public Visibility ProgressVisibility
        {
            get
            {
                return progressVis;
            }
            set
            {
                //Reset Progress will reset the progress bar and Description
                //When user exit/restart windows
                if (value == Visibility.Visible)
                {
                    // Reset happens only on becoming Visible. Each showing starts at 0 with an
                    // empty description, and hiding keeps the last values.
                    resetProgress();
                }

                progressVis = value;
                RaisePropertyChanged("ProgressVisibility");
            }
        }

        /// <summary>
        /// Binding Trigger
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged([CallerMemberName] string caller = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(caller));
            }
        }
    }
}
