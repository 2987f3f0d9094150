/*
 * Holds one named layout value whose type is checked, together with a default. It raises
 * PropertyChanged with the old and new values on every assignment that passes the type check. A
 * null is accepted as both default and value for any declared type. Any other value that is not an
 * instance of the declared type throws an ArgumentException and leaves the current value
 * untouched.
 */
using System;

namespace Cylarel.Chart.CF.Layout
{
    internal delegate void PropertyChangedEventHandler(object sender, PropertyChangedEventArgs args);

    internal class LayoutProperty
    {
        private String m_sName;
        private Type   m_oType;
        private object m_oDefaultValue;
        private object m_oValue;
        /// <summary>
        /// The public PropertyChanged accessors forward to this backing event, which
        /// RaisePropertyChanged invokes only when handlers exist.
        /// </summary>
        private event  PropertyChangedEventHandler m_oPropertyChanged;
        public  event  PropertyChangedEventHandler PropertyChanged
        {
            add    { m_oPropertyChanged += value; }
            remove { m_oPropertyChanged -= value; }
        }

        protected virtual void OnPropertyChanged(object
                                                 aoOldValue,
                                                 object aoNewValue) {
            PropertyChangedEventArgs oEventArgs = new
                                          PropertyChangedEventArgs(this,
                                          aoOldValue, aoNewValue);

            RaisePropertyChanged(oEventArgs);
        }

        protected void RaisePropertyChanged(PropertyChangedEventArgs
                                            aoEventArgs)  {
            if(m_oPropertyChanged != null)  {
                m_oPropertyChanged(this, aoEventArgs);
            }
        }

        public LayoutProperty(String asName, Type aoType, object
                              aoDefaultValue) {
            m_sName = asName;
            m_oType = aoType;
            // The default is checked with the same rule the Value setter uses. The initial value
            // is set directly, so no event fires during construction.
            if(aoDefaultValue == null || m_oType.IsInstanceOfType(aoDefaultValue)) {
                m_oDefaultValue = aoDefaultValue;
                m_oValue        = m_oDefaultValue;
            }
            else {
                String sAssertion = String.Format(Cylarel.Chart.CF.Resources.Messages.DefaultValueInvalidType, aoDefaultValue.GetType().FullName, m_oType.FullName);
                throw new ArgumentException(sAssertion, "aoDefaultValue");
            }
        }

        public String Name {
            get { return m_sName; }
        }

        public Type   Type    {
            get { return m_oType; }
        }

        public object Default {
            get { return m_oDefaultValue; }
        }

        public object Value {
            get {
                return m_oValue;
            }
            // The event fires even when the new value equals the old one, because no comparison is
            // made.
            set {
                if(value == null || m_oType.IsInstanceOfType(value)) {
                    object oOldValue = m_oValue;
                    m_oValue = value;
                    OnPropertyChanged(oOldValue, m_oValue);
                }
                else {
                    String sAssertion = String.Format(Cylarel.Chart.CF.Resources.Messages.DefaultValueInvalidType, value.GetType().FullName, m_oType.FullName);
                    throw new ArgumentException(sAssertion, "value");
                }
            }
        }

        /// <summary>
        /// Goes through the Value setter, so resetting to the default also raises PropertyChanged.
        /// </summary>
        public void SetDefualt() {
            Value = m_oDefaultValue;
        }
    }
}
