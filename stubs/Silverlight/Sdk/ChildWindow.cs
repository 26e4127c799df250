// Stand-in for the Silverlight SDK ChildWindow (System.Windows.Controls.dll): a modal dialog whose
// DialogResult closes it; the stand-in shows nothing.
namespace System.Windows.Controls
{
    public class ChildWindow : ContentControl
    {
        private bool? dialogResult;

        public event EventHandler Closed;

        public bool? DialogResult
        {
            get { return dialogResult; }
            set
            {
                dialogResult = value;
                Closed?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
