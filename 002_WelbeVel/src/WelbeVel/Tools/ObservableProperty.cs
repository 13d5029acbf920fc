using System;

namespace WelbeVel.Tools
{
    /// <summary>
    /// A value that tells its subscribers when it is set. HardSetProperty stores a value without
    /// raising OnChanged, for loading saved values.
    /// </summary>
    public class ObservableProperty<T>
    {
        public Action OnChanged;

        protected T _property;

        /// <summary>
        /// When true, reading Property raises OnChanged too, for values (lists, dictionaries)
        /// that callers change through the reference they read.
        /// </summary>
        protected bool _changedOnGet;

        public ObservableProperty(T initialValue, bool changedOnGet = false)
        {
            _property = initialValue;
            _changedOnGet = changedOnGet;
        }

        public T Property
        {
            get
            {
                if (_changedOnGet)
                {
                    RaiseChanged();
                }

                return _property;
            }
            set
            {
                _property = value;
                RaiseChanged();
            }
        }

        /// <summary>
        /// Reads as its value, so callers can use the property where a T is expected.
        /// </summary>
        public static implicit operator T(ObservableProperty<T> observable)
        {
            return observable.Property;
        }

        public T HardSetProperty
        {
            set { _property = value; }
        }

        protected void RaiseChanged()
        {
            if (OnChanged != null)
            {
                OnChanged();
            }
        }
    }
}
