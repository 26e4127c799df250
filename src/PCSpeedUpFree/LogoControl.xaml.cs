/*
 * Hosts the logo defined in XAML and consumes right mouse button presses itself.
 */
using System.Windows.Controls;

namespace PCSpeedUpFree
{
    public partial class LogoControl : UserControl
    {
        public LogoControl()
        {
            InitializeComponent();
        }

        //防止右键弹出菜单
        private void UserControl_MouseRightButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Marking the event handled stops it from routing further up the tree.
            e.Handled = true;
        }
    }
}
