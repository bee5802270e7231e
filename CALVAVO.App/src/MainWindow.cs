using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using CALVAVO.ViewModel;

namespace CALVAVO.App
{
	/// <summary>
	/// The window that hosts RootVM: its DataContext is the root, it shows the dialog stack over
	/// the main content, hands its key events and activation to the root, and closing goes through
	/// the root's close commands.
	/// </summary>
	public class MainWindow : Window
	{
		private readonly RootVM _root;

		public MainWindow(RootVM root)
		{
			_root = root;
			DataContext = root;
			SetBinding(TitleProperty, new Binding("WindowTitle") { Converter = new TextConverter(root) });
			Grid grid = new Grid();
			grid.Children.Add(new ContentControl { Content = root });
			ItemsControl dialogs = new ItemsControl();
			dialogs.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("DialogStack"));
			grid.Children.Add(dialogs);
			Content = grid;
			root.ShutDownApplication += (s, e) => Dispatcher.BeginInvoke(new Action(Close));
			// RootVM takes the main view's key events and resets its Ctrl state on activation.
			KeyDown += (s, e) => root.KeyEventCommand.Execute(e);
			KeyUp += (s, e) => root.KeyEventCommand.Execute(e);
			Activated += (s, e) => root.WindowActivatedCommand.Execute(e);
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			if (_root.WindowCloseCommand.CanExecute(null))
			{
				_root.WindowCloseCommand.Execute(null);
			}
			else
			{
				e.Cancel = true;
				_root.WindowCloseFailCommand.Execute(null);
			}
			base.OnClosing(e);
		}

		/// <summary>
		/// Shows a TextVM in the root's current language.
		/// </summary>
		private class TextConverter : IValueConverter
		{
			private readonly RootVM _root;

			public TextConverter(RootVM root)
			{
				_root = root;
			}

			public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
			{
				return (value as CALVAVO.ViewModel.Text.TextVM)?.Translate(_root.CurrentLanguage) ?? value?.ToString();
			}

			public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
			{
				throw new NotSupportedException();
			}
		}
	}
}
