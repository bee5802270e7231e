namespace CALVAVO.Model.Property
{
    /// <summary>
    /// Base of every property an element, module or project holds. Each kind reports its
    /// PropertyType, knows the Owner it was added to, copies itself and compares values.
    /// Change notification is left to the kinds that have a changing value.
    /// </summary>
    public abstract class Base
    {
        private readonly PropertyType _Type;
        private Owner _Owner;

        protected Base(PropertyType type)
        {
            _Type = type;
        }

        public PropertyType Type
        {
            get { return _Type; }
        }

        /// <summary>
        /// Set by Owner.AddProperty; null until the property is added to an owner. Callers that
        /// gather properties from several owners point them back at their own owner.
        /// </summary>
        public Owner Owner
        {
            get { return _Owner; }
            set { _Owner = value; }
        }

        public abstract Base CreateCopy();

        /// <summary>
        /// By default two properties match when they are of the same type; kinds with a value
        /// compare that value too.
        /// </summary>
        public virtual bool DoesValueMatch(Base Other)
        {
            return Other != null && Other.Type == this.Type;
        }
    }
}
