/*
 * Keeps a read-only, observable list of InputPointVM objects with one point per enabled source of
 * an InputNode, and rebuilds it each time the element raises Updated. The constructor checks its
 * arguments, subscribes weakly to the element's Updated event and fills the list with SetPoints.
 * It then forwards the inner collection's change, property and bulk events with this object as
 * sender. SetPoints matches points to sources by position: it keeps points whose attached output
 * node is unchanged, replaces the others, appends missing ones and trims the tail. Every mutating
 * collection member throws, so only SetPoints changes the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using CALVAVO.Common.Collections;
using CALVAVO.Common.WeakEvents;
using CALVAVO.Model;
using CALVAVO.Model.Element;
using CALVAVO.Model.Property;
using Base = CALVAVO.Model.Element.Base;

namespace CALVAVO.ViewModel.Functional
{
	public class NodeToPoints : IBulkObservableCollection<InputPointVM>
	{
		#region Constructor

		public NodeToPoints(InputNode node, Project project, Base element, FunctionalPageVM functionalPageVM)
		{
			if (node == null) throw new ArgumentNullException("node");
			if (project == null) throw new ArgumentNullException("project");
			if (element == null) throw new ArgumentNullException("element");

			_node = node;
			_project = project;
			_element = element;
			_functionalPageVM = functionalPageVM;

			// The subscription is weak, so the element does not keep this object alive, and each
			// Updated event runs SetPoints again on the whole list.
			UpdatedInfo.WeakSubscribe(_element, this, (t, s, e) => t.SetPoints());
			SetPoints();

			// Listeners bound to this object receive its inner collection's events with this
			// object as sender.
			_inputPoints.CollectionChanged += (s, e) => { if (CollectionChanged != null) CollectionChanged(this, e); };
			((INotifyPropertyChanged)_inputPoints).PropertyChanged += (s, e) => { if (PropertyChanged != null) PropertyChanged(this, e); };
			_inputPoints.CollectionChangedBulk += (s, e) => { if (CollectionChangedBulk != null) CollectionChangedBulk(this, e); };
		}

		#endregion

		#region Fields

		private readonly InputNode _node;
		private readonly Project _project;
		private readonly Base _element;
		private readonly BulkObservableCollection<InputPointVM> _inputPoints = new BulkObservableCollection<InputPointVM>();
		private readonly FunctionalPageVM _functionalPageVM;

		#endregion

		#region Events

		public event NotifyCollectionChangedEventHandler CollectionChanged;

		public event PropertyChangedEventHandler PropertyChanged;

		//for performance issue
		public event NotifyCollectionChangedEventHandler CollectionChangedBulk;

		#endregion

		#region Event handlers

		private void node_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "Value" || e.PropertyName == "IsCollapsed" || e.PropertyName == "EnabledSources")
				//is a new connection: we need to create new points
				SetPoints();
		}

		#endregion

		#region Private methods

		private void SetPoints()
		{
			// A collapsed node shows no points, whatever its sources are.
			if (_node.Visibility == NodeVisibility.Collapsed)
			{
				//it's a controlNode or collapsed node
				//we remove all points
				_inputPoints.Clear();
				return;
			}

			//If the node is not a controlNode
			for (int i = 0; i < _node.EnabledSourcesCount; i++)
			{
				//we add a point for each enabled source
				InputNode.Source source = _node.EnabledSources[i];
				// An unconnected source is compared as null, so a point whose AttachingStartPoint
				// is null is kept for it.
				OutputNode outputNode = source.IsConnected ? source.Node : null;

				// Indexes below the current count are checked in place; any further index is a new
				// source. With 2 points and 4 enabled sources, indexes 0 and 1 are checked and
				// points are appended for 2 and 3.
				if (i < _inputPoints.Count)
				{
					//we check if this source link is the same than the source link of input point
					if (_inputPoints[i].AttachingStartPoint != outputNode)
					{
						//if it's the not the same source, we remove input point and create a new one
						InputPointVM point = new InputPointVM(_node, _project, _element, i, this, _functionalPageVM);
						// Setting by index keeps each point at the position of its source, which
						// is also the index i passed to the point.
						_inputPoints[i] = point;
					}
					//if it's the same source, we do nothing
					continue;
				}

				InputPointVM p = new InputPointVM(_node, _project, _element, i, this, _functionalPageVM);
				_inputPoints.Add(p);
			}

			//we remove exceeding input points (when there is no more source)
			while (_inputPoints.Count > _node.EnabledSourcesCount)
				_inputPoints.RemoveRange(_node.EnabledSourcesCount, _inputPoints.Count - _node.EnabledSourcesCount);
		}

		#endregion

		#region Collection methods

		public void Add(InputPointVM item)
		{
			throw new NotSupportedException();
		}

		public void Clear()
		{
			throw new NotSupportedException();
		}

		public bool Contains(InputPointVM item)
		{
			return _inputPoints.Contains(item);
		}

		public void CopyTo(InputPointVM[] array, int arrayIndex)
		{
			_inputPoints.CopyTo(array, arrayIndex);
		}

		public int Count
		{
			get { return _inputPoints.Count; }
		}

		public bool IsReadOnly
		{
			// Reports read-only because Add, Remove, Insert and the other mutators throw.
			get { return true; }
		}

		public IEnumerator<InputPointVM> GetEnumerator()
		{
			return _inputPoints.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return _inputPoints.GetEnumerator();
		}

		public int IndexOf(InputPointVM item)
		{
			return _inputPoints.IndexOf(item);
		}

		public InputPointVM this[int index]
		{
			get { return _inputPoints[index]; }
			set { throw new NotSupportedException(); }
		}

		public bool Remove(InputPointVM item)
		{
			throw new NotSupportedException();
		}

		public void Insert(int index, InputPointVM item)
		{
			throw new NotSupportedException();
		}

		public void RemoveAt(int index)
		{
			throw new NotSupportedException();
		}

		#endregion

		#region Static

		/// <summary>
		/// Holds the add and remove actions for Base.Updated that WeakSubscribe uses to attach and
		/// detach the handler.
		/// </summary>
		private static readonly EventInfo<Base, EventHandler<EventArgs>> UpdatedInfo =
			new EventInfo<Base, EventHandler<EventArgs>>(
				(s, eh) => s.Updated += eh,
				(s, eh) => s.Updated -= eh);

		#endregion
	}
}
