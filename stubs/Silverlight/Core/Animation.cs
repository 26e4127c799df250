// Stand-in for Silverlight 5's animation and visual states (System.Windows.dll): a begun Storyboard applies its
// animations' end values at once (over local values, reverted by Stop) and raises Completed through the dispatcher
// after its duration unless it repeats forever; VisualStateManager.GoToState begins the target state's storyboard.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace System.Windows.Media.Animation
{
    public struct KeyTime
    {
        private KeyTime(TimeSpan timeSpan)
        {
            TimeSpan = timeSpan;
        }

        public TimeSpan TimeSpan { get; private set; }

        public static KeyTime FromTimeSpan(TimeSpan timeSpan)
        {
            return new KeyTime(timeSpan);
        }

        public static implicit operator KeyTime(TimeSpan timeSpan)
        {
            return new KeyTime(timeSpan);
        }
    }

    public struct RepeatBehavior
    {
        private readonly int kind; // 0 count, 1 duration, 2 forever
        private readonly double count;
        private readonly TimeSpan duration;

        public RepeatBehavior(double count)
        {
            kind = 0;
            this.count = count;
            duration = TimeSpan.Zero;
        }

        public RepeatBehavior(TimeSpan duration)
        {
            kind = 1;
            count = 0;
            this.duration = duration;
        }

        private RepeatBehavior(int kind)
        {
            this.kind = kind;
            count = 0;
            duration = TimeSpan.Zero;
        }

        public static RepeatBehavior Forever
        {
            get { return new RepeatBehavior(2); }
        }

        public bool HasDuration
        {
            get { return kind == 1; }
        }

        internal bool IsForever
        {
            get { return kind == 2; }
        }

        public double Count
        {
            get { return count; }
        }

        public TimeSpan Duration
        {
            get { return duration; }
        }

        public override string ToString()
        {
            return kind == 2 ? "Forever" : kind == 1 ? duration.ToString() : count + "x";
        }
    }

    public abstract class Timeline : DependencyObject
    {
        public TimeSpan? BeginTime { get; set; } = TimeSpan.Zero;
        public Duration Duration { get; set; } = Duration.Automatic;
        public RepeatBehavior RepeatBehavior { get; set; } = new RepeatBehavior(1);
        public bool AutoReverse { get; set; }

        public event EventHandler Completed;

        internal void RaiseCompleted()
        {
            Completed?.Invoke(this, EventArgs.Empty);
        }

        // One pass when Duration is Automatic.
        internal abstract TimeSpan? NaturalLength { get; }

        // From begin to end, repeats included; null when it never ends.
        internal TimeSpan? TotalLength
        {
            get
            {
                TimeSpan? pass = Duration.HasTimeSpan ? Duration.TimeSpan : Duration.IsForever ? null : NaturalLength;
                if (pass == null || RepeatBehavior.IsForever)
                    return null;
                TimeSpan length = RepeatBehavior.HasDuration ? RepeatBehavior.Duration
                    : TimeSpan.FromTicks((long)(pass.Value.Ticks * (AutoReverse ? 2 : 1) * RepeatBehavior.Count));
                return (BeginTime ?? TimeSpan.Zero) + length;
            }
        }

        // The value the animation holds when it has run; false when it keeps the base value.
        internal virtual bool TryGetFinalValue(out object value)
        {
            value = null;
            return false;
        }
    }

    [ContentProperty("Children")]
    public sealed class Storyboard : Timeline
    {
        public static readonly DependencyProperty TargetNameProperty = DependencyProperty.RegisterAttached("TargetName", typeof(string), typeof(Storyboard), null);
        public static readonly DependencyProperty TargetPropertyProperty = DependencyProperty.RegisterAttached("TargetProperty", typeof(PropertyPath), typeof(Storyboard), null);
        private static readonly DependencyProperty TargetProperty = DependencyProperty.RegisterAttached("Target", typeof(DependencyObject), typeof(Storyboard), null);

        private readonly List<KeyValuePair<DependencyObject, DependencyProperty>> applied = new List<KeyValuePair<DependencyObject, DependencyProperty>>();
        private int generation;
        private Timer completion;

        public Collection<Timeline> Children { get; } = new Collection<Timeline>();

        // Where TargetNames are looked up (the element whose resources or visual states hold this storyboard).
        internal FrameworkElement Scope { get; set; }

        public static string GetTargetName(Timeline element) { return (string)element.GetValue(TargetNameProperty); }
        public static void SetTargetName(Timeline element, string name) { element.SetValue(TargetNameProperty, name); }
        public static PropertyPath GetTargetProperty(Timeline element) { return (PropertyPath)element.GetValue(TargetPropertyProperty); }
        public static void SetTargetProperty(Timeline element, PropertyPath path) { element.SetValue(TargetPropertyProperty, path); }
        public static void SetTarget(Timeline timeline, DependencyObject target) { timeline.SetValue(TargetProperty, target); }

        internal override TimeSpan? NaturalLength
        {
            get
            {
                TimeSpan longest = TimeSpan.Zero;
                foreach (Timeline child in Children)
                {
                    TimeSpan? length = child.TotalLength;
                    if (length == null)
                        return null;
                    if (length.Value > longest)
                        longest = length.Value;
                }
                return longest;
            }
        }

        public void Begin()
        {
            Begin(Scope);
        }

        internal void Begin(FrameworkElement scope)
        {
            Stop();
            int gen = generation;
            foreach (Timeline child in Children)
            {
                var target = (DependencyObject)child.GetValue(TargetProperty);
                string name = GetTargetName(child) ?? GetTargetName(this);
                if (target == null && scope != null && name != null)
                    target = scope.FindName(name) as DependencyObject;
                PropertyPath path = GetTargetProperty(child) ?? GetTargetProperty(this);
                DependencyProperty dp;
                // A child whose target or property cannot be found is skipped here, and Begin goes
                // on with the rest; Silverlight's Storyboard instead throws an
                // InvalidOperationException when Begin cannot resolve a TargetName or
                // TargetProperty.
                if (target == null || path == null || !PathResolver.Resolve(ref target, path.Path, out dp))
                    continue;
                object value;
                if (child.TryGetFinalValue(out value))
                {
                    target.SetAnimatedValue(dp, value);
                    applied.Add(new KeyValuePair<DependencyObject, DependencyProperty>(target, dp));
                }
            }
            TimeSpan? length = TotalLength;
            if (length == null)
                return;
            Dispatcher dispatcher = Dispatcher.Main;
            Action done = () =>
            {
                if (gen == generation)
                    RaiseCompleted();
            };
            if (length.Value <= TimeSpan.Zero)
                dispatcher.BeginInvoke(done);
            else
                completion = new Timer(_ => dispatcher.BeginInvoke(done), null, length.Value, Timeout.InfiniteTimeSpan);
        }

        public void Stop()
        {
            generation++;
            if (completion != null)
                completion.Dispose();
            completion = null;
            foreach (KeyValuePair<DependencyObject, DependencyProperty> p in applied)
                p.Key.ClearAnimatedValue(p.Value);
            applied.Clear();
        }

    }

    // Resolves "Opacity", "(UIElement.Opacity)", "(Canvas.Left)" or "(UIElement.RenderTransform).(TranslateTransform.Y)"
    // (with optional [n] indexers) to the object and property at its end.
    internal static class PathResolver
    {
        private static readonly Regex Step = new Regex(@"^\(?(?:(\w+)\.)?(\w+)\)?(?:\[(\d+)\])?$");

        internal static bool Resolve(ref DependencyObject target, string path, out DependencyProperty dp)
        {
            dp = null;
            List<string> steps = Split(path);
            object current = target;
            for (int i = 0; i < steps.Count; i++)
            {
                Match m = Step.Match(steps[i].Trim());
                if (!m.Success || current == null)
                    return false;
                DependencyProperty p = Find(current.GetType(), m.Groups[1].Value, m.Groups[2].Value);
                if (i == steps.Count - 1)
                {
                    target = current as DependencyObject;
                    dp = p;
                    return target != null && dp != null;
                }
                if (p != null && current is DependencyObject)
                    current = ((DependencyObject)current).GetValue(p);
                else
                {
                    PropertyInfo pi = current.GetType().GetProperty(m.Groups[2].Value);
                    current = pi == null ? null : pi.GetValue(current);
                }
                if (m.Groups[3].Success)
                {
                    var list = current as IList;
                    int index = int.Parse(m.Groups[3].Value);
                    current = list != null && index < list.Count ? list[index] : null;
                }
            }
            return false;
        }

        private static List<string> Split(string path)
        {
            var steps = new List<string>();
            int depth = 0, start = 0;
            for (int i = 0; i < path.Length; i++)
            {
                if (path[i] == '(')
                    depth++;
                else if (path[i] == ')')
                    depth--;
                else if (path[i] == '.' && depth == 0)
                {
                    steps.Add(path.Substring(start, i - start));
                    start = i + 1;
                }
            }
            steps.Add(path.Substring(start));
            return steps;
        }

        private static DependencyProperty Find(Type type, string owner, string name)
        {
            DependencyProperty dp = DependencyProperty.Find(type, name);
            if (dp != null || owner.Length == 0)
                return dp;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t;
                try
                {
                    t = a.GetTypes().FirstOrDefault(x => x.Name == owner && typeof(DependencyObject).IsAssignableFrom(x) || x.Name == owner && x.IsAbstract && x.IsSealed);
                }
                catch (ReflectionTypeLoadException)
                {
                    continue;
                }
                if (t != null && (dp = DependencyProperty.Find(t, name)) != null)
                    return dp;
            }
            return null;
        }
    }

    public sealed class DoubleAnimation : Timeline
    {
        public double? From { get; set; }
        public double? To { get; set; }

        internal override TimeSpan? NaturalLength
        {
            get { return TimeSpan.FromSeconds(1); }
        }

        internal override bool TryGetFinalValue(out object value)
        {
            value = To;
            return To.HasValue;
        }
    }

    public abstract class DoubleKeyFrame : DependencyObject
    {
        public KeyTime KeyTime { get; set; }
        public double Value { get; set; }
    }

    public sealed class LinearDoubleKeyFrame : DoubleKeyFrame
    {
    }


    [ContentProperty("KeyFrames")]
    public sealed class DoubleAnimationUsingKeyFrames : Timeline
    {
        public Collection<DoubleKeyFrame> KeyFrames { get; } = new Collection<DoubleKeyFrame>();

        internal override TimeSpan? NaturalLength
        {
            get { return KeyFrames.Select(k => k.KeyTime.TimeSpan).DefaultIfEmpty(TimeSpan.Zero).Max(); }
        }

        internal override bool TryGetFinalValue(out object value)
        {
            DoubleKeyFrame last = KeyFrames.OrderBy(k => k.KeyTime.TimeSpan).LastOrDefault();
            value = last == null ? null : (object)last.Value;
            return last != null;
        }
    }

    public abstract class ObjectKeyFrame : DependencyObject
    {
        public KeyTime KeyTime { get; set; }
        public object Value { get; set; }
    }

    public sealed class DiscreteObjectKeyFrame : ObjectKeyFrame
    {
    }


    [ContentProperty("KeyFrames")]
    public sealed class ObjectAnimationUsingKeyFrames : Timeline
    {
        public Collection<ObjectKeyFrame> KeyFrames { get; } = new Collection<ObjectKeyFrame>();

        internal override TimeSpan? NaturalLength
        {
            get { return KeyFrames.Select(k => k.KeyTime.TimeSpan).DefaultIfEmpty(TimeSpan.Zero).Max(); }
        }

        internal override bool TryGetFinalValue(out object value)
        {
            ObjectKeyFrame last = KeyFrames.OrderBy(k => k.KeyTime.TimeSpan).LastOrDefault();
            value = last == null ? null : last.Value;
            return last != null;
        }
    }
}

namespace System.Windows
{
    [ContentProperty("Storyboard")]
    public sealed class VisualState : DependencyObject
    {
        public string Name { get; set; }
        public Storyboard Storyboard { get; set; }
    }

    [ContentProperty("States")]
    public sealed class VisualStateGroup : DependencyObject
    {
        public string Name { get; set; }
        public Collection<VisualState> States { get; } = new Collection<VisualState>();
        public VisualState CurrentState { get; internal set; }
    }

    public class VisualStateManager : DependencyObject
    {
        public static readonly DependencyProperty VisualStateGroupsProperty = DependencyProperty.RegisterAttached("VisualStateGroups", typeof(IList), typeof(VisualStateManager), null);

        public static IList GetVisualStateGroups(FrameworkElement obj)
        {
            var groups = (IList)obj.GetValue(VisualStateGroupsProperty);
            if (groups == null)
                obj.SetValue(VisualStateGroupsProperty, groups = new Collection<VisualStateGroup>());
            return groups;
        }

        // States live in the groups attached to a UserControl's content root; the previous state of the group is stopped.
        public static bool GoToState(Control control, string stateName, bool useTransitions)
        {
            // Only a UserControl's content root is searched here, so any other Control gives
            // false; Silverlight's GoToState also finds the groups on the root of a templated
            // Control's template.
            var uc = control as UserControl;
            var root = uc == null ? null : uc.Content as FrameworkElement;
            var groups = root == null ? null : (IList)root.GetValue(VisualStateGroupsProperty);
            if (groups == null)
                return false;
            foreach (VisualStateGroup group in groups)
            {
                VisualState state = group.States.FirstOrDefault(s => s.Name == stateName);
                if (state == null)
                    state = group.States.FirstOrDefault(s => s == root.FindName(stateName));
                if (state == null)
                    continue;
                if (group.CurrentState == state)
                    return true;
                if (group.CurrentState != null && group.CurrentState.Storyboard != null)
                    group.CurrentState.Storyboard.Stop();
                group.CurrentState = state;
                if (state.Storyboard != null)
                    state.Storyboard.Begin(root);
                return true;
            }
            return false;
        }
    }
}
