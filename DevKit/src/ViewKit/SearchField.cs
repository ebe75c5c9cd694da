/*
 * A text box that shows gray placeholder text while it is empty. It does this by painting a text
 * block, through a visual brush, as its own background, and each text change either puts that
 * brush back or clears it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ViewKit
{
    public class SearchField : TextBox
    {
        private readonly TextBlock hint = new TextBlock { Foreground = Brushes.Gray, Margin = new Thickness(3, 0, 0, 0) };
        private readonly VisualBrush hintBrush;

        public SearchField()
        {
            // The placeholder is painted as the field's background while the field is empty.
            hintBrush = new VisualBrush(hint) { AlignmentX = AlignmentX.Left, AlignmentY = AlignmentY.Center, Stretch = Stretch.None };
            // Runs once here so that a field that starts empty shows the placeholder before any
            // text is typed.
            UpdatePlaceholder();
        }

        public string Placeholder
        {
            get { return hint.Text; }
            set { hint.Text = value; }
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            UpdatePlaceholder();
        }

        private void UpdatePlaceholder()
        {
            if (string.IsNullOrEmpty(Text))
            {
                Background = hintBrush;
            }
            else
            {
                // ClearValue drops the local brush instead of setting a new one, so a style or
                // inherited background shows again.
                ClearValue(BackgroundProperty);
            }
        }
    }
}
