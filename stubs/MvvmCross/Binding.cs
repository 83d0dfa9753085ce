// Stands in for MvvmCross's data binding: target-binding registry, binding contexts, fluent binding sets and "MvxBind" descriptions.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Input;
using MvvmCross.Base;
using MvvmCross.Binding.Bindings.Target;
using MvvmCross.Binding.Bindings.Target.Construction;

namespace MvvmCross.Binding
{
    public enum MvxBindingMode { OneWay, TwoWay }
}

namespace MvvmCross.Binding.Bindings.Target
{
    public interface IMvxTargetBinding : IDisposable
    {
        MvxBindingMode DefaultMode { get; }
        void SetValue(object value);
        void SubscribeToEvents();
        event EventHandler<object> ValueChanged;
    }

    public abstract class MvxTargetBinding : IMvxTargetBinding
    {
        protected MvxTargetBinding(object target) { Target = target; }
        public object Target { get; }
        public virtual MvxBindingMode DefaultMode => MvxBindingMode.OneWay;
        public abstract void SetValue(object value);
        public virtual void SubscribeToEvents() { }
        public event EventHandler<object> ValueChanged;
        protected void FireValueChanged(object value) => ValueChanged?.Invoke(this, value);
        public void Dispose() => Dispose(true);
        protected virtual void Dispose(bool isDisposing) { }
    }

    public abstract class MvxTargetBinding<TTarget, TValue> : MvxTargetBinding where TTarget : class
    {
        protected MvxTargetBinding(TTarget target) : base(target) { }
        protected new TTarget Target => (TTarget)base.Target;
        public override void SetValue(object value) => SetValue(value is TValue typed ? typed : default(TValue));
        protected abstract void SetValue(TValue value);
    }

    /// <summary>Binds a named property of the target; two-way when the target raises "NameChanged" or "NameChange".</summary>
    public class MvxPropertyTargetBinding : MvxTargetBinding
    {
        private readonly PropertyInfo _property;
        private readonly EventInfo _changed;
        private Delegate _handler;

        public MvxPropertyTargetBinding(object target, PropertyInfo property) : base(target)
        {
            _property = property;
            _changed = target.GetType().GetEvent(property.Name + "Changed") ?? target.GetType().GetEvent(property.Name + "Change");
        }

        public override MvxBindingMode DefaultMode => _changed != null ? MvxBindingMode.TwoWay : MvxBindingMode.OneWay;

        public override void SetValue(object value)
        {
            if (!_property.CanWrite) return;
            if (Equals(_property.GetValue(Target), value)) return;
            _property.SetValue(Target, MvxConvert.To(value, _property.PropertyType));
        }

        public override void SubscribeToEvents()
        {
            if (_changed == null) return;
            _handler = MvxEvents.Handler(_changed, () => FireValueChanged(_property.GetValue(Target)));
            _changed.AddEventHandler(Target, _handler);
        }

        protected override void Dispose(bool isDisposing)
        {
            if (_handler != null) _changed.RemoveEventHandler(Target, _handler);
        }
    }

    /// <summary>Runs the bound command when the target raises the named event.</summary>
    public class MvxEventCommandTargetBinding : MvxTargetBinding
    {
        private readonly EventInfo _event;
        private readonly Delegate _handler;
        private ICommand _command;

        public MvxEventCommandTargetBinding(object target, EventInfo targetEvent) : base(target)
        {
            _event = targetEvent;
            _handler = MvxEvents.Handler(targetEvent, () =>
            {
                if (_command != null && _command.CanExecute(null)) _command.Execute(null);
            });
            _event.AddEventHandler(target, _handler);
        }

        public override void SetValue(object value) => _command = value as ICommand;
        protected override void Dispose(bool isDisposing) => _event.RemoveEventHandler(Target, _handler);
    }

    internal static class MvxEvents
    {
        /// <summary>A delegate of the event's own type that ignores its arguments and runs the action.</summary>
        public static Delegate Handler(EventInfo info, Action action)
        {
            var invoke = info.EventHandlerType.GetMethod("Invoke");
            var parameters = invoke.GetParameters().Select(p => Expression.Parameter(p.ParameterType)).ToArray();
            var body = Expression.Invoke(Expression.Constant(action));
            return Expression.Lambda(info.EventHandlerType, body, parameters).Compile();
        }
    }

    internal static class MvxConvert
    {
        public static object To(object value, Type type)
        {
            if (value == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type.IsInstanceOfType(value)) return value;
            if (type == typeof(string)) return value.ToString();
            try { return Convert.ChangeType(value, Nullable.GetUnderlyingType(type) ?? type); }
            catch (Exception) { return type.IsValueType ? Activator.CreateInstance(type) : null; }
        }
    }
}

namespace MvvmCross.Binding.Bindings.Target.Construction
{
    public interface IMvxTargetBindingFactoryRegistry
    {
        void RegisterFactory(Type targetType, string targetName, Func<object, IMvxTargetBinding> factory);
        IMvxTargetBinding Create(object target, string targetName);
    }

    public class MvxTargetBindingFactoryRegistry : IMvxTargetBindingFactoryRegistry
    {
        private readonly List<Tuple<Type, string, Func<object, IMvxTargetBinding>>> _factories = new List<Tuple<Type, string, Func<object, IMvxTargetBinding>>>();

        /// <summary>
        /// Inserting at the front makes the newest matching registration win, even over one made
        /// for a more derived type. MvvmCross looks up the target's own type first and then its
        /// base types, so there a subclass's factory wins whatever the order.
        /// </summary>
        public void RegisterFactory(Type targetType, string targetName, Func<object, IMvxTargetBinding> factory)
            => _factories.Insert(0, Tuple.Create(targetType, targetName, factory));

        /// <summary>A registered factory for the target's type and name first, then the target's own event or property of that name.</summary>
        public IMvxTargetBinding Create(object target, string targetName)
        {
            var custom = _factories.FirstOrDefault(f => f.Item2 == targetName && f.Item1.IsInstanceOfType(target));
            if (custom != null) return custom.Item3(target);
            var type = target.GetType();
            var property = type.GetProperty(targetName);
            if (property != null) return new MvxPropertyTargetBinding(target, property);
            var targetEvent = type.GetEvent(targetName);
            if (targetEvent != null) return new MvxEventCommandTargetBinding(target, targetEvent);
            // A name with no factory, property or event throws here, so one wrong name in a
            // layout's MvxBind fails the whole binding of that layout. MvvmCross only logs a
            // warning and leaves that one binding empty.
            throw new ArgumentException("No binding target " + targetName + " on " + type.Name);
        }
    }

    public static class MvxTargetBindingFactoryRegistryExtensions
    {
        public static void RegisterCustomBindingFactory<TView>(this IMvxTargetBindingFactoryRegistry registry, string customName, Func<TView, IMvxTargetBinding> creator) where TView : class
            => registry.RegisterFactory(typeof(TView), customName, target => creator((TView)target));
    }
}

namespace MvvmCross.Binding.BindingContext
{
    public interface IMvxBindingContext
    {
        object DataContext { get; set; }
        void Add(MvxBinding binding);
        void ClearAllBindings();
    }

    public interface IMvxBindingContextOwner
    {
        IMvxBindingContext BindingContext { get; set; }
    }

    public class MvxBindingContext : IMvxBindingContext
    {
        private readonly List<MvxBinding> _bindings = new List<MvxBinding>();
        private object _dataContext;

        public object DataContext
        {
            get => _dataContext;
            set
            {
                _dataContext = value;
                foreach (var binding in _bindings) binding.SetSource(value);
            }
        }

        public void Add(MvxBinding binding)
        {
            _bindings.Add(binding);
            binding.SetSource(_dataContext);
        }

        public void ClearAllBindings()
        {
            foreach (var binding in _bindings) binding.Dispose();
            _bindings.Clear();
        }

        /// <summary>Applies an "MvxBind" text such as "Text LoginModel.Username; Click LoginCommand" to the target.</summary>
        public void BindDescription(object target, string description)
        {
            foreach (var part in description.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // Only the text before the first comma is kept, so converters, Mode and
                // FallbackValue are dropped and each binding uses its target's default mode.
                // MvvmCross parses and applies those parts.
                var words = part.Split(',')[0].Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
                Add(new MvxBinding(target, words[0], words.Length > 1 ? words[1].Trim() : ""));
            }
        }
    }

    /// <summary>One binding from a source path on the data context to a named target on a view.</summary>
    public class MvxBinding : IDisposable
    {
        private readonly IMvxTargetBinding _target;
        private readonly string[] _path;
        private readonly List<Tuple<INotifyPropertyChanged, PropertyChangedEventHandler>> _listeners = new List<Tuple<INotifyPropertyChanged, PropertyChangedEventHandler>>();
        private object _source;

        public MvxBinding(object target, string targetName, string sourcePath)
        {
            var registry = Mvx.IoCProvider.CanResolve<IMvxTargetBindingFactoryRegistry>()
                ? Mvx.IoCProvider.Resolve<IMvxTargetBindingFactoryRegistry>() : new MvxTargetBindingFactoryRegistry();
            _target = registry.Create(target, targetName);
            // The path is split on dots only, so an indexed step such as Items[0] finds no
            // property and reads as null. MvvmCross's source paths accept indexers.
            _path = sourcePath.Length == 0 ? new string[0] : sourcePath.Split('.');
            if (_target.DefaultMode == MvxBindingMode.TwoWay)
            {
                _target.SubscribeToEvents();
                _target.ValueChanged += (s, value) => WriteSource(value);
            }
        }

        public void SetSource(object source)
        {
            _source = source;
            Listen();
            Update();
        }

        private void Listen()
        {
            foreach (var listener in _listeners) listener.Item1.PropertyChanged -= listener.Item2;
            _listeners.Clear();
            var current = _source;
            foreach (var name in _path)
            {
                if (current is INotifyPropertyChanged notifying)
                {
                    var watched = name;
                    PropertyChangedEventHandler handler = (s, e) =>
                    {
                        if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == watched) { Listen(); Update(); }
                    };
                    notifying.PropertyChanged += handler;
                    _listeners.Add(Tuple.Create(notifying, handler));
                }
                current = current?.GetType().GetProperty(name)?.GetValue(current);
            }
        }

        private object ReadSource()
        {
            var current = _source;
            foreach (var name in _path) current = current?.GetType().GetProperty(name)?.GetValue(current);
            return current;
        }

        private void Update()
        {
            if (_source == null) return;
            var value = ReadSource();
            var dispatcher = Mvx.IoCProvider.CanResolve<IMvxMainThreadDispatcher>() ? Mvx.IoCProvider.Resolve<IMvxMainThreadDispatcher>() : null;
            if (dispatcher == null || dispatcher.IsOnMainThread) _target.SetValue(value);
            else dispatcher.RequestMainThreadAction(() => _target.SetValue(value));
        }

        private void WriteSource(object value)
        {
            if (_path.Length == 0) return;
            var owner = _source;
            for (var i = 0; i < _path.Length - 1; i++) owner = owner?.GetType().GetProperty(_path[i])?.GetValue(owner);
            var property = owner?.GetType().GetProperty(_path[_path.Length - 1]);
            if (property == null || !property.CanWrite || Equals(property.GetValue(owner), value)) return;
            property.SetValue(owner, MvxConvert.To(value, property.PropertyType));
        }

        public void Dispose()
        {
            foreach (var listener in _listeners) listener.Item1.PropertyChanged -= listener.Item2;
            _listeners.Clear();
            _target.Dispose();
        }
    }

    public static class MvxBindingContextOwnerExtensions
    {
        public static MvxFluentBindingDescriptionSet<TOwner, TSource> CreateBindingSet<TOwner, TSource>(this TOwner owner) where TOwner : class, IMvxBindingContextOwner
            => new MvxFluentBindingDescriptionSet<TOwner, TSource>(owner);
    }

    public class MvxFluentBindingDescriptionSet<TOwner, TSource> where TOwner : class, IMvxBindingContextOwner
    {
        private readonly TOwner _owner;
        private readonly List<Func<MvxBinding>> _descriptions = new List<Func<MvxBinding>>();

        public MvxFluentBindingDescriptionSet(TOwner owner) { _owner = owner; }

        public MvxFluentBindingDescription<TTarget, TSource> Bind<TTarget>(TTarget target) where TTarget : class
        {
            var description = new MvxFluentBindingDescription<TTarget, TSource>(target);
            _descriptions.Add(description.Create);
            return description;
        }

        public void Apply()
        {
            foreach (var description in _descriptions) _owner.BindingContext.Add(description());
        }
    }

    public class MvxFluentBindingDescription<TTarget, TSource> where TTarget : class
    {
        private readonly TTarget _target;
        private string _targetName;
        private string _sourcePath = "";

        public MvxFluentBindingDescription(TTarget target) { _target = target; }

        public MvxFluentBindingDescription<TTarget, TSource> For(string targetName) { _targetName = targetName; return this; }
        public MvxFluentBindingDescription<TTarget, TSource> For(Expression<Func<TTarget, object>> target) => For(Path(target.Body));
        public MvxFluentBindingDescription<TTarget, TSource> To(string sourcePath) { _sourcePath = sourcePath; return this; }
        public MvxFluentBindingDescription<TTarget, TSource> To(Expression<Func<TSource, object>> source) => To(Path(source.Body));

        /// <summary>
        /// If For was never called, the target name is null and the registry's property lookup
        /// throws. MvvmCross would bind the view type's default target instead, such as Text on a
        /// TextView.
        /// </summary>
        internal MvxBinding Create() => new MvxBinding(_target, _targetName, _sourcePath);

        private static string Path(Expression body)
        {
            if (body is UnaryExpression unary) body = unary.Operand;
            var names = new List<string>();
            while (body is MemberExpression member) { names.Insert(0, member.Member.Name); body = member.Expression; }
            return string.Join(".", names);
        }
    }
}
