/*
 * A modal child-window message box whose size is estimated from the message text and whose buttons
 * depend on a message type. Clicking OK sets DialogResult to true, while No or Escape set it to
 * false. The typed constructor chains to the message constructor, so sizing and text are applied
 * before the buttons are configured.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PCSpeedUpFree.Resources;
namespace PCSpeedUpFree.MessageBox
{
    public partial class MsgBox : ChildWindow
    {
        public MsgBox()
        {
            InitializeComponent();
        }

        public MsgBox(string Message)
        {
            // Required to initialize variables
            InitializeComponent();
            // The width assumes about 7 pixels per character plus 50 of padding, so a 20-character
            // message gives 190.
            if (!Message.Contains(Environment.NewLine))
            {
                Width = Message.Length * 7 + 50;
            }
            else
            {
                // For multi-line text only the first line sets the width. The height adds 14 per
                // line to a fixed 178, so three lines give 220.
                string[] lines = Regex.Split(Message, Environment.NewLine);
                this.Width = lines[0].Length * 7 + 50;
                this.Height = (lines.Length * 14) + 115 + 9 + 54;
            }
            MessageTextBlock.Text = Message;
        }

        public enum MessageBoxType
        {
            Information,
            Question,
            Error,
        }

        public MsgBox(string Message,MessageBoxType type)
            :this(Message)
        {
            switch (type)
            {
                case MessageBoxType.Information:
                    {
                        OKBtn.Content = StringLangs.OKBtnText;
                        NoBtn.Visibility = Visibility.Collapsed;
                        break;
                    }
                case  MessageBoxType.Question:
                     {
                          OKBtn.Content = StringLangs.YesBtnText;
                          NoBtn.Visibility = Visibility.Visible;
                        break;
                    }
                // Error, and any other value, leaves both buttons as the XAML defines them.
                default: break;
            }
        }

        private void OKBtn_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void ChildWindow_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.DialogResult = false;
            }
        }

        /// <summary>
        /// Handled so that the right click does not route on to parent elements.
        /// </summary>
        private void ChildWindow_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        private void NoBtn_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }  
    }
}
