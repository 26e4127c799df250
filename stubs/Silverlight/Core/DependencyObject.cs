// Stand-in for Silverlight 5's dependency property system (System.Windows.dll): a per-object value store with
// animated values over local values, change callbacks, inherited DataContext and bindings read when asked.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Windows.Data;
using System.Windows.Threading;

namespace System.Windows
{
    public delegate void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e);

    public sealed class DependencyPropertyChangedEventArgs : EventArgs
    {
        internal DependencyPropertyChangedEventArgs(DependencyProperty property, object oldValue, object newValue)
        {
            Property = property;
            OldValue = oldValue;
            NewValue = newValue;
        }

        public DependencyProperty Property { get; private set; }
        public object OldValue { get; private set; }
        public object NewValue { get; private set; }
    }

    public class PropertyMetadata
    {
        public PropertyMetadata(object defaultValue)
        {
            DefaultValue = defaultValue;
            HasDefault = true;
        }

        public PropertyMetadata(PropertyChangedCallback propertyChangedCallback)
        {
            PropertyChangedCallback = propertyChangedCallback;
        }

        public PropertyMetadata(object defaultValue, PropertyChangedCallback propertyChangedCallback) : this(defaultValue)
        {
            PropertyChangedCallback = propertyChangedCallback;
        }

        public object DefaultValue { get; private set; }
        public PropertyChangedCallback PropertyChangedCallback { get; private set; }
        internal bool HasDefault { get; private set; }
    }

    public sealed class DependencyProperty
    {
        private DependencyProperty(string name, Type propertyType, Type ownerType, PropertyMetadata metadata)
        {
            Name = name;
            PropertyType = propertyType;
            OwnerType = ownerType;
            Metadata = metadata;
        }

        internal string Name { get; private set; }
        internal Type PropertyType { get; private set; }
        internal Type OwnerType { get; private set; }
        internal PropertyMetadata Metadata { get; private set; }
        internal bool Inherits { get; set; }

        public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata)
        {
            return new DependencyProperty(name, propertyType, ownerType, typeMetadata);
        }

        public static DependencyProperty RegisterAttached(string name, Type propertyType, Type ownerType, PropertyMetadata defaultMetadata)
        {
            return new DependencyProperty(name, propertyType, ownerType, defaultMetadata);
        }

        internal object DefaultValue
        {
            get
            {
                if (Metadata != null && Metadata.HasDefault)
                    return Metadata.DefaultValue;
                return PropertyType.IsValueType ? Activator.CreateInstance(PropertyType) : null;
            }
        }

        // The public static field "<name>Property" on type or a base type (owner types of attached properties included).
        internal static DependencyProperty Find(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name + "Property", BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly);
                if (f != null && f.FieldType == typeof(DependencyProperty))
                    return (DependencyProperty)f.GetValue(null);
            }
            return null;
        }
    }

    public abstract class DependencyObject
    {
        private readonly Dictionary<DependencyProperty, object> values = new Dictionary<DependencyProperty, object>();
        private Dictionary<DependencyProperty, object> animated;

        public Dispatcher Dispatcher
        {
            get { return Dispatcher.Main; }
        }

        // The object DataContext is inherited from (FrameworkElement.Parent).
        internal virtual DependencyObject InheritanceParent
        {
            get { return null; }
        }

        public object GetValue(DependencyProperty dp)
        {
            object v;
            if (animated != null && animated.TryGetValue(dp, out v))
                return v;
            if (values.TryGetValue(dp, out v))
            {
                var be = v as BindingExpression;
                return be != null ? be.Evaluate(this, dp) : v;
            }
            if (dp.Inherits && InheritanceParent != null)
                return InheritanceParent.GetValue(dp);
            return dp.DefaultValue;
        }

        public void SetValue(DependencyProperty dp, object value)
        {
            // Values of another type are converted here, so an int 5 on a double property is
            // stored as 5.0, and a value that cannot be converted is stored as given.
            // Silverlight's SetValue throws an ArgumentException for a value of the wrong type.
            if (!(value is BindingExpression))
                value = ValueConvert.To(value, dp.PropertyType);
            object old = GetValue(dp);
            values[dp] = value;
            Changed(dp, old);
        }

        internal void SetAnimatedValue(DependencyProperty dp, object value)
        {
            object old = GetValue(dp);
            if (animated == null)
                animated = new Dictionary<DependencyProperty, object>();
            animated[dp] = ValueConvert.To(value, dp.PropertyType);
            Changed(dp, old);
        }

        internal void ClearAnimatedValue(DependencyProperty dp)
        {
            if (animated == null || !animated.ContainsKey(dp))
                return;
            object old = GetValue(dp);
            animated.Remove(dp);
            Changed(dp, old);
        }

        private void Changed(DependencyProperty dp, object old)
        {
            object now = GetValue(dp);
            if (Equals(old, now))
                return;
            OnValueChanged(dp, old, now);
            if (dp.Metadata != null && dp.Metadata.PropertyChangedCallback != null)
                dp.Metadata.PropertyChangedCallback(this, new DependencyPropertyChangedEventArgs(dp, old, now));
        }

        // Lets built-in types react to their own properties (tree parents, selection) however the value was set.
        internal virtual void OnValueChanged(DependencyProperty dp, object oldValue, object newValue)
        {
        }
    }

    // Conversions of values given to a property of another type (int to double, names to enums, anything to string).
    internal static class ValueConvert
    {
        internal static object To(object value, Type type)
        {
            Type target = Nullable.GetUnderlyingType(type) ?? type;
            if (value == null)
                return type.IsValueType && target == type ? Activator.CreateInstance(type) : null;
            if (type.IsInstanceOfType(value) || target.IsInstanceOfType(value))
                return value;
            try
            {
                if (target == typeof(string))
                    return Convert.ToString(value, CultureInfo.InvariantCulture);
                if (target.IsEnum)
                    return value is string ? Enum.Parse(target, (string)value, true) : Enum.ToObject(target, value);
                if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(target))
                    return Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is ArgumentException || ex is OverflowException)
            {
            }
            return value;
        }
    }

    public sealed class PropertyPath
    {
        public PropertyPath(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }

        public override string ToString()
        {
            return Path;
        }
    }
}

namespace System.Windows.Markup
{
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        public ContentPropertyAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}

namespace System.Windows.Data
{
    public enum BindingMode
    {
        OneWay = 1,
        OneTime = 2,
        TwoWay = 3
    }

    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    public class Binding
    {
        public Binding()
        {
        }

        public Binding(string path)
        {
            Path = new PropertyPath(path);
        }

        public PropertyPath Path { get; set; }
        public object Source { get; set; }
        public IValueConverter Converter { get; set; }
        public object ConverterParameter { get; set; }
        /// <summary>
        /// Mode is kept, but BindingExpression only reads the source and never writes back to it,
        /// so TwoWay acts as OneWay here. Silverlight's TwoWay binding passes changes of the target
        /// property back to the source.
        /// </summary>
        public BindingMode Mode { get; set; } = BindingMode.OneWay;
    }

    // A Binding set on a property; the target reads it through GetValue (no change tracking).
    internal sealed class BindingExpression
    {
        internal BindingExpression(Binding binding)
        {
            Binding = binding;
        }

        internal Binding Binding { get; private set; }

        internal object Evaluate(DependencyObject target, DependencyProperty dp)
        {
            object source = Binding.Source;
            if (source == null)
            {
                DependencyObject from = dp == FrameworkElement.DataContextProperty ? target.InheritanceParent : target;
                source = from == null ? null : from.GetValue(FrameworkElement.DataContextProperty);
            }
            // As in Silverlight, a binding with no source yet gives the default value, unconverted.
            if (source == null)
                return dp.DefaultValue;
            object value = Walk(source, Binding.Path == null ? null : Binding.Path.Path);
            if (Binding.Converter != null)
                value = Binding.Converter.Convert(value, dp.PropertyType, Binding.ConverterParameter, CultureInfo.CurrentCulture);
            return ValueConvert.To(value, dp.PropertyType);
        }

        internal static object Walk(object source, string path)
        {
            if (string.IsNullOrEmpty(path) || path == ".")
                return source;
            // Each dot-separated part is looked up as a plain property name. An indexer step such
            // as Items[0], which Silverlight property paths accept, finds no property and gives
            // null here.
            foreach (string part in path.Split('.'))
            {
                if (source == null)
                    return null;
                var d = source as DependencyObject;
                DependencyProperty dp = d == null ? null : DependencyProperty.Find(d.GetType(), part);
                if (dp != null)
                {
                    source = d.GetValue(dp);
                    continue;
                }
                PropertyInfo p = source.GetType().GetProperty(part, BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static);
                source = p == null ? null : p.GetValue(source);
            }
            return source;
        }
    }
}
