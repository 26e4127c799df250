/*
 * One registry change, the action with the new and old value, that can be applied and undone.
 */
using PCSpeedUp.Misc;

namespace PCSpeedUp
{
    public class RegistryProblem : IProblem
    {
        /// <summary>
        /// This tells what applying the problem does to KeyName and ValueName.
        /// </summary>
        public enum ActionType
        {
            DeleteValue,
            ChangeValue,
            CreateValue,
            DeleteKey
        }

        public ProblemType Type { get; set; }
        public bool IsSelected { get; set; }
        public string Status { get; set; }
        public string Description { get; set; }
        public string Category { get; set; }
        public string KeyName { get; set; }
        public string ValueName { get; set; }
        public RegistryValueKind ValueKind { get; set; }
        /// <summary>
        /// Value and OldValue are plain objects, so their runtime type has to match ValueKind.
        /// </summary>
        public object Value { get; set; }
        public object OldValue { get; set; }
        public ActionType Action { get; set; }

        public override string ToString()
        {
            // A null ValueName prints as empty, so KeyName "Software\X" with action DeleteKey
            // gives "Software\X, , DeleteKey".
            return string.Format("{0}, {1}, {2}", KeyName, ValueName, Action);
        }
    }
}
