/*
 * Records one checklist finding in read-only fields: an entry type, an element, a property, a
 * message type and a project. Error and Warning each fix the entry type through the protected
 * constructor. Equality compares the enum and bool values by value and the element, property and
 * project by reference. Equals also requires both objects to have the same runtime class.
 */
namespace CALVAVO.Model.CheckList
{
    using CALVAVO.Model.Element;
    using CALVAVO.Model.Property;

    public class Entry
    {
        private readonly CheckListEntryType _EntryType;
        private readonly CALVAVO.Model.Element.Base _Element;
        private readonly CALVAVO.Model.Property.Base _Property;
        private readonly CheckListMessageType _MessageType;
        private readonly Project _project;

        /// <summary>
        /// Protected, so entries are built only through subclasses such as Error and Warning, which
        /// pass their own CheckListEntryType. The element and property may be null, as HasElement
        /// and GetHashCode allow.
        /// </summary>
        protected Entry(CheckListEntryType entryType, CALVAVO.Model.Element.Base element, CALVAVO.Model.Property.Base property, CheckListMessageType messageType, Project project)
        {
            this._EntryType = entryType;
            this._Element = element;
            this._Property = property;
            this._MessageType = messageType;
            this._project = project;
        }

        public CheckListEntryType EntryType
        {
            get { return this._EntryType; }
        }

        public CALVAVO.Model.Element.Base Element
        {
            get { return this._Element; }
        }

        public CALVAVO.Model.Property.Base Property
        {
            get { return this._Property; }
        }

        public CheckListMessageType MessageType
        {
            get { return this._MessageType; }
        }

        public bool HasElement
        {
            get { return (this._Element != null); }
        }

        public Project Project
        {
            get { return this._project; }
        }

		public static bool operator == (Entry a, Entry b)
		{
			// if they are same instance, return true
			if (object.ReferenceEquals(a, b))
			{
				return true;
			}
			else if ((object) a == null || (object) b == null)
			{
				return false;
			}
			else
			{
				// Element, Property and Project compare by reference, so two distinct property
				// objects holding equal data make the entries unequal.
				return (
					(a.EntryType == b.EntryType)
					&& object.ReferenceEquals(a.Element, b.Element)
					&& object.ReferenceEquals(a.Property, b.Property)
					&& (a.MessageType == b.MessageType)
					&& (a.HasElement == b.HasElement)
					&& object.ReferenceEquals(a.Project, b.Project)
					);
			}
		}

		public static bool operator != (Entry a, Entry b)
		{
			return !(a == b);
		}

		public override bool Equals(object obj)
		{
			Entry other = obj as Entry;
			if (other == null)
			{
				return false;
			}
			else if (this.GetType() != other.GetType())
			{
				// Objects of different runtime classes are never equal here, even where operator
				// == alone would report them equal.
				return false;
			}
			else
			{
				return (this == other);
			}
		}

		public override int GetHashCode()
		{
			// Combines every field that operator == compares, multiplying the running value by 23
			// before each addition. A null element, property or project contributes 0.
			return (((((((((unchecked (8845*23) + this.EntryType.GetHashCode()) * 23) + this.MessageType.GetHashCode()) * 23) + this.HasElement.GetHashCode()) * 23) + ((this.Element == null) ? 0 : this.Element.GetHashCode())) * 23 + ((this.Property == null) ? 0 : this.Property.GetHashCode())) * 23) + ((this.Project == null) ? 0 : this.Project.GetHashCode());
        }
    }

    public class Error : Entry
    {
        public Error(CALVAVO.Model.Element.Base element, CALVAVO.Model.Property.Base property, CheckListMessageType messageType, Project project) : base(CheckListEntryType.ERROR, element, property, messageType, project)
        {
        }
    }

    public class Warning : Entry
    {
        public Warning(CALVAVO.Model.Element.Base element, CALVAVO.Model.Property.Base property, CheckListMessageType messageType, Project project) : base(CheckListEntryType.WARNING, element, property, messageType, project)
        {
        }
    }
}
