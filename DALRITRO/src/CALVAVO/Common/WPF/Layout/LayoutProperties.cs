using System.Windows;

namespace CALVAVO.Common.WPF.Layout
{
    /// <summary>
    /// Attached properties that tag an element placed on a layout surface with the object it
    /// shows (Data) and a name for it (Label).
    /// </summary>
    public static class LayoutProperties
    {
        public static readonly DependencyProperty DataProperty =
            DependencyProperty.RegisterAttached("Data", typeof(object), typeof(LayoutProperties), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty LabelProperty =
            DependencyProperty.RegisterAttached("Label", typeof(string), typeof(LayoutProperties), new FrameworkPropertyMetadata(null));

        public static object GetData(DependencyObject element)
        {
            return element.GetValue(DataProperty);
        }

        public static void SetData(DependencyObject element, object value)
        {
            element.SetValue(DataProperty, value);
        }

        public static string GetLabel(DependencyObject element)
        {
            return (string)element.GetValue(LabelProperty);
        }

        public static void SetLabel(DependencyObject element, string value)
        {
            element.SetValue(LabelProperty, value);
        }
    }
}
