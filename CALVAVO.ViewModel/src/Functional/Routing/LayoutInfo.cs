/*
 * Tracks where a WPF element sits within a containing surface element and exposes its position,
 * size, load state, label and data as change-notifying properties. The constructor sends the
 * surface's layout pass, the element's load, unload, initialization and layout events, and changes
 * to the two attached layout properties to one recompute method. Each recompute reads the
 * element's current state and passes it through setters that notify listeners only when a value
 * changes. Dispose detaches the same handlers; until then, the surface's event holds a reference
 * to this object.
 */
using GalaSoft.MvvmLight;
using log4net;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace CALVAVO.ViewModel.Functional.Routing
{
	public class LayoutInfo : ObservableObject, IDisposable
	{
		private readonly FrameworkElement _element;
		private readonly FrameworkElement _surface;

		private double _top;
		private double _left;
		private double _width;
		private double _height;

		private bool _isElementLoaded;
		private bool _isDescendentOfSurface;

		private string _label;
		private object _data;

		/// <summary>
		/// These descriptors are shared by all instances, and each subscription is tied to one
		/// element. Every AddValueChanged needs a RemoveValueChanged with the same element and
		/// handler.
		/// </summary>
		public static readonly DependencyPropertyDescriptor DataDescriptor = DependencyPropertyDescriptor.FromProperty(Common.WPF.Layout.LayoutProperties.DataProperty, typeof(FrameworkElement));
		public static readonly DependencyPropertyDescriptor LabelDescriptor = DependencyPropertyDescriptor.FromProperty(Common.WPF.Layout.LayoutProperties.LabelProperty, typeof(FrameworkElement));

		private static readonly ILog _log = LogManager.GetLogger(typeof(LayoutInfo));

		/// <summary>
		/// This number comes from a static counter and serves only to tell instances apart in debug
		/// log lines.
		/// </summary>
		private readonly int _id = _idSeed++;
		private static int _idSeed = 0;

		/// <summary>
		/// Position is always measured in the surface's coordinate space, so both arguments are
		/// required.
		/// </summary>
		public LayoutInfo(FrameworkElement element, FrameworkElement surface)
		{
			if (element == null)
				throw new ArgumentNullException(nameof(element));

			if (surface == null)
				throw new ArgumentNullException(nameof(surface));

			_element = element;
			_surface = surface;

			_surface.LayoutUpdated += UpdateValues;

			_element.Loaded += UpdateValues;
			_element.Unloaded += UpdateValues;
			_element.Initialized += UpdateValues;
			_element.LayoutUpdated += UpdateValues;

			DataDescriptor.AddValueChanged(_element, UpdateValues);
			LabelDescriptor.AddValueChanged(_element, UpdateValues);

			_log.DebugFormat("{0}-Created", _id);
		}

		/// <summary>
		/// Every subscribed event ends up here, and all values are recomputed whatever the sender
		/// or event.
		/// </summary>
		protected virtual void UpdateValues(object sender, EventArgs e)
		{
			IsElementLoaded = _element.IsLoaded;

			IsDescendentOfSurface = _element.IsDescendantOf(_surface);

			// When the element is not under the surface, position, size, data and label keep their
			// last values. Only the two flags are updated.
			if (!IsDescendentOfSurface)
				return;

			var transform = _element.RenderTransform;

			// The correction cancels translate offsets in the render transform. For example, a
			// TranslateTransform of (10, -5) gives a correction of (-10, 5). For a group, only the
			// TranslateTransform children are summed; rotation and scale stay in effect.
			System.Windows.Point correction = new System.Windows.Point();

			if (transform is TranslateTransform)
			{
				TranslateTransform tt = transform as TranslateTransform;
				if (tt.X != 0 || tt.Y != 0)
				{
					correction.X = -tt.X;
					correction.Y = -tt.Y;
				}
			}
			else if (transform is TransformGroup tg)
			{
				foreach (TranslateTransform transf in tg.Children.OfType<TranslateTransform>())
				{
					correction.X -= transf.X;
					correction.Y -= transf.Y;
				}
			}

			System.Windows.Point pt = _element.TranslatePoint(correction, _surface);

			// These rounded copies only decide whether to log a position change, since the setters
			// round again on their own.
			var top = Math.Round(pt.Y, 3);
			var left = Math.Round(pt.X, 3);
			var itemHeight = Math.Round(_element.ActualHeight, 3);
			var itemWidth = Math.Round(_element.ActualWidth, 3);

			if (top != Top || left != Left || itemHeight != Height || itemWidth != Width)
			{
				_log.DebugFormat("{4}-Position:{0}/{1}/{2}/{3}", top, left, itemHeight, itemWidth, _id);
			}

			var oldData = Data;
			var data = Common.WPF.Layout.LayoutProperties.GetData(_element);

			// For object values, != compares references, so an equal but distinct object is still
			// logged.
			if (data != oldData)
			{
				_log.DebugFormat("{2}-Data:{0}->{1}", oldData, data, _id);
			}

			// The setters round to three decimals, so tiny jitter from repeated layout passes
			// raises no notifications. For example, 12.34561 and 12.34649 both store 12.346.
			Top = pt.Y;
			Left = pt.X;

			Height = _element.ActualHeight;
			Width = _element.ActualWidth;

			Data = Common.WPF.Layout.LayoutProperties.GetData(_element);
			Label = Common.WPF.Layout.LayoutProperties.GetLabel(_element);
		}

		public FrameworkElement Element
		{
			get { return _element; }
		}

		public FrameworkElement Surface
		{
			get { return _surface; }
		}

		public double Top
		{
			get { return _top; }
			private set { Set(() => Top, ref _top, Math.Round(value, 3)); }
		}

		public double Left
		{
			get { return _left; }
			private set { Set(() => Left, ref _left, Math.Round(value, 3)); }
		}

		public double Width
		{
			get { return _width; }
			private set { Set(() => Width, ref _width, Math.Round(value, 3)); }
		}

		public double Height
		{
			get { return _height; }
			private set { Set(() => Height, ref _height, Math.Round(value, 3)); }
		}

		public bool IsElementLoaded
		{
			get { return _isElementLoaded; }
			private set { Set(() => IsElementLoaded, ref _isElementLoaded, value); }
		}

		public bool IsDescendentOfSurface
		{
			get { return _isDescendentOfSurface; }
			private set { Set(() => IsDescendentOfSurface, ref _isDescendentOfSurface, value); }
		}

		public string Label
		{
			get { return _label; }
			private set { Set(() => Label, ref _label, value); }
		}

		public object Data
		{
			get { return _data; }
			private set { Set(() => Data, ref _data, value); }
		}

		public void Dispose()
		{
			Dispose(true);

			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			// Only event subscriptions are released. When disposing is false, nothing happens.
			if (disposing)
			{
				_surface.LayoutUpdated -= UpdateValues;

				_element.Loaded -= UpdateValues;
				_element.Unloaded -= UpdateValues;
				_element.Initialized -= UpdateValues;
				_element.LayoutUpdated -= UpdateValues;

				DataDescriptor.RemoveValueChanged(_element, UpdateValues);
				LabelDescriptor.RemoveValueChanged(_element, UpdateValues);
			}
		}
	}
}
