// Stand-in for the Blend SDK behaviours (System.Windows.Interactivity.dll): Behavior<T> and the
// attached Interaction.Behaviors collection that attaches them.
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;

namespace System.Windows.Interactivity
{
    public abstract class Behavior : DependencyObject
    {
        protected DependencyObject AssociatedObject { get; private set; }

        public void Attach(DependencyObject dependencyObject)
        {
            AssociatedObject = dependencyObject;
            OnAttached();
        }

        public void Detach()
        {
            OnDetaching();
            AssociatedObject = null;
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }
    }

    public abstract class Behavior<T> : Behavior where T : DependencyObject
    {
        protected new T AssociatedObject
        {
            get { return (T)base.AssociatedObject; }
        }
    }

    public sealed class BehaviorCollection : ObservableCollection<Behavior>
    {
        private readonly DependencyObject owner;

        internal BehaviorCollection(DependencyObject owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, Behavior item)
        {
            base.InsertItem(index, item);
            item.Attach(owner);
        }

        protected override void RemoveItem(int index)
        {
            this[index].Detach();
            base.RemoveItem(index);
        }
    }

    public static class Interaction
    {
        private static readonly ConditionalWeakTable<DependencyObject, BehaviorCollection> behaviors =
            new ConditionalWeakTable<DependencyObject, BehaviorCollection>();

        public static BehaviorCollection GetBehaviors(DependencyObject obj)
        {
            return behaviors.GetValue(obj, o => new BehaviorCollection(o));
        }
    }
}
