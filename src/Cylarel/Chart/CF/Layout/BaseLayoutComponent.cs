namespace Cylarel.Chart.CF.Layout {
    public abstract class BaseLayoutComponent {
        protected ChartControl m_oChartControl;
        private BaseLayoutComponent m_oParent;
        internal abstract string XmlElementName {
            get;
        }
        private event LayoutChangedEventHandler m_oLayoutChanged;
        public event LayoutChangedEventHandler LayoutChanged {
            add {
                m_oLayoutChanged += value;
            }
            remove {
                m_oLayoutChanged -= value;
            }
        }
        protected virtual void OnLayoutChanged(string propertyName, object oldValue, object newValue) {
            RaiseLayoutChanged(new LayoutChangedEventArgs(this, propertyName, oldValue, newValue));
        }
        /// <summary>
        /// Notifies local subscribers, then bubbles to the parent unless a handler set
        /// CancelBubbling. The chart control receives the root's notifications through Charts.
        /// </summary>
        protected void RaiseLayoutChanged(LayoutChangedEventArgs args) {
            if (m_oLayoutChanged != null) m_oLayoutChanged(this, args);
            if (m_oParent != null && !args.CancelBubbling) m_oParent.RaiseLayoutChanged(args);
        }
        protected readonly System.Collections.Generic.Dictionary<string, BaseLayoutComponent> m_oChildren = new System.Collections.Generic.Dictionary<string, BaseLayoutComponent>();
        protected bool m_bIncludeToXml = true;
        internal readonly System.Collections.Generic.Dictionary<string, SettingDescriptor> m_dctProperties = new System.Collections.Generic.Dictionary<string, SettingDescriptor>();
        public BaseLayoutComponent(BaseLayoutComponent parent) {
            // The control reference is taken from the parent at construction, so a component built
            // without a parent has none.
            if (parent != null) m_oChartControl = parent.ChartControl;
            m_oParent = parent;
        }
        public ChartControl ChartControl {
            get => m_oChartControl;
        }
        public BaseLayoutComponent Parent {
            get => m_oParent;
        }
        public bool IncludeToXml {
            get => m_bIncludeToXml;
            set => m_bIncludeToXml = value;
        }
        protected void RegisterProperty(string name, System.Type type, object defaultValue) {
            SettingDescriptor setting = new SettingDescriptor(name, type, defaultValue);
            setting.PropertyChanged += new PropertyChangedHandler(HandlePropertyChanged);
            m_dctProperties[name] = setting;
        }
        private void HandlePropertyChanged(object sender, SettingChangedEventArgs args) => OnPropertyChanged(args);
        internal virtual void OnPropertyChanged(SettingChangedEventArgs args) {
        }
        protected object GetValue(string name) {
            object value = null;
            if (m_dctProperties.ContainsKey(name)) value = m_dctProperties[name].Value;
            return value;
        }
        protected void SetValue(string name, object value) => SetValueInternal(name, value, true);
        /// <summary>
        /// Unknown names are ignored silently. The change event fires even when the new value
        /// equals the old one.
        /// </summary>
        internal void SetValueInternal(string name, object value, bool raiseLayoutChanged) {
            if (m_dctProperties.ContainsKey(name)) {
                object oldValue = m_dctProperties[name].Value;
                m_dctProperties[name].Value = value;
                if (raiseLayoutChanged) OnLayoutChanged(name, oldValue, value);
            }
        }
        protected void RegisterChild(string name, BaseLayoutComponent child) => m_oChildren[name] = child;
        protected BaseLayoutComponent GetChild(string name) {
            if (m_oChildren.ContainsKey(name)) return m_oChildren[name];
            // Unlike GetValue, an unknown child name throws.
            throw new System.ArgumentOutOfRangeException(ResourceStrings.cn, name + ResourceStrings.co);
        }
        public virtual void SetDefaults() {
            foreach (SettingDescriptor setting in m_dctProperties.Values) setting.SetDefault();
            foreach (BaseLayoutComponent child in m_oChildren.Values) child.SetDefaults();
        }
        public virtual void CopyFrom(BaseLayoutComponent source) {
            // Copies only when the source is this type or derived from it. Children are matched by
            // name, and the source must have every child this component has.
            if (GetType().IsInstanceOfType(source)) {
                foreach (SettingDescriptor setting in m_dctProperties.Values) setting.Value = source.GetValue(setting.Name);
                BaseLayoutComponent child;
                foreach (string name in m_oChildren.Keys) {
                    child = m_oChildren[name];
                    child.CopyFrom(source.GetChild(name));
                }
            }
        }
        public void WritePropertiesTo(System.Xml.XmlElement element) {
            // Colours go through ColorConverter; a null value removes the attribute so a reload
            // does not keep a stale value.
            foreach (SettingDescriptor setting in m_dctProperties.Values) if (setting.Value != null) if (setting.Type == typeof(System.Drawing.Color)) element.SetAttribute(setting.Name, ColorConverter.ColorToString((System.Drawing.Color)setting.Value)); else element.SetAttribute(setting.Name, setting.Value.ToString()); else element.RemoveAttribute(setting.Name);
        }
        private void ParseValue(string text, SettingDescriptor setting) {
            if (setting.Type == typeof(string)) {
                setting.Value = text;
                return;
            }
            if (setting.Type == typeof(int)) {
                // Unparsable numbers fall back to the setting's default.
                setting.Value = ResourceLoader.GetInteger(text, (int)setting.Default);
                return;
            }
            if (setting.Type == typeof(double)) {
                setting.Value = ResourceLoader.GetDouble(text, (double)setting.Default);
                return;
            }
            if (setting.Type == typeof(float)) {
                setting.Value = (float)ResourceLoader.GetDouble(text, System.Convert.ToDouble(setting.Default));
                return;
            }
            if (setting.Type == typeof(bool)) {
                // Only the exact text bool.TrueString gives true; any other case or text gives
                // false.
                setting.Value = text == bool.TrueString;
                return;
            }
            if (setting.Type.IsEnum) {
                try {
                    // Enum names are case-insensitive here; an invalid name restores the default.
                    setting.Value = System.Enum.Parse(setting.Type, text, true);
                } catch {
                    setting.SetDefault();
                }
            } else {
                if (setting.Type == typeof(System.Drawing.Color)) {
                    setting.Value = ColorConverter.GetColor(text, (System.Drawing.Color)setting.Default);
                    return;
                }
                // Other types are stored as the raw string.
                setting.Value = text;
            }
        }
        public virtual void ReadPropertiesFrom(System.Xml.XmlElement element, XmlLoadMode loadMode) {
            // Overload reads only the attributes that are present. Override reads every setting,
            // so a missing attribute parses as an empty string: numbers get defaults, bools become
            // false, and strings become empty. SetDefaults ignores the attributes.
            foreach (SettingDescriptor setting in m_dctProperties.Values) switch (loadMode) {
            case XmlLoadMode.Overload:
                if (element.HasAttribute(setting.Name)) ParseValue(element.GetAttribute(setting.Name), setting);
                break;
            case XmlLoadMode.Override:
            case XmlLoadMode.OverrideAttributes:
                ParseValue(element.GetAttribute(setting.Name), setting);
                break;
            case XmlLoadMode.SetDefaults:
                setting.SetDefault();
                break;
            }
            System.Xml.XmlElement childElement;
            XmlLoadMode childLoadMode;
            foreach (BaseLayoutComponent child in m_oChildren.Values) {
                childElement = (System.Xml.XmlElement)element.SelectSingleNode(child.XmlElementName);
                if (childElement != null) {
                    // A child element may carry its own load mode, which then applies to its
                    // subtree.
                    childLoadMode = childElement.HasAttribute(ResourceStrings.cp) ? (XmlLoadMode)System.Enum.Parse(typeof(XmlLoadMode), childElement.GetAttribute(ResourceStrings.cq), false) : loadMode;
                    child.ReadPropertiesFrom(childElement, childLoadMode);
                } else if (loadMode == XmlLoadMode.Override || loadMode == XmlLoadMode.SetDefaults) child.SetDefaults();
            }
        }
        public virtual System.Xml.XmlElement AppendLayoutElementTo(System.Xml.XmlNode parentNode) {
            System.Xml.XmlElement element = null;
            if (m_bIncludeToXml) {
                // A document needs its own CreateElement; any other node uses its OwnerDocument. A
                // null parent or IncludeToXml false writes nothing and returns null.
                if (parentNode is System.Xml.XmlDocument) element = (System.Xml.XmlElement)parentNode.AppendChild(((System.Xml.XmlDocument)parentNode).CreateElement(XmlElementName)); else if (parentNode != null) element = (System.Xml.XmlElement)parentNode.AppendChild(parentNode.OwnerDocument.CreateElement(XmlElementName));
                if (element != null) {
                    WritePropertiesTo(element);
                    foreach (BaseLayoutComponent child in m_oChildren.Values) child.AppendLayoutElementTo(element);
                }
            }
            return element;
        }
        /// <summary>
        /// In Override, newItem is appended and filled. In Overload, the existing item at index is
        /// updated, and an index past the end is skipped. Other modes leave the list untouched.
        /// </summary>
        protected void ProcessListElement<T>(XmlLoadMode loadMode, System.Xml.XmlElement element, System.Collections.Generic.List<T> list, int index, T newItem) where T : BaseLayoutComponent {
            XmlLoadMode itemLoadMode = element.HasAttribute(ResourceStrings.cr) ? (XmlLoadMode)System.Enum.Parse(typeof(XmlLoadMode), element.GetAttribute(ResourceStrings.cs), false) : loadMode;
            T item;
            item = default(T);
            if (loadMode == XmlLoadMode.Override) {
                item = newItem;
                list.Add(item);
            } else if (loadMode == XmlLoadMode.Overload && index < list.Count) item = list[index];
            if (item != null) item.ReadPropertiesFrom(element, itemLoadMode);
        }
    }
}
