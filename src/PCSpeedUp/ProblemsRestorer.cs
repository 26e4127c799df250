/*
 * Undoes registry fixes recorded by ProblemsFixer, running on a BackgroundWorker and reporting
 * progress after each item. Each recorded action is reversed through RegistryHelper, and the
 * matching "RESTORE" record for the given restoration point is then deleted from the database. A
 * reversal that throws marks the item Failed and leaves its record in place.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using PCSpeedUp.Misc;
using PCSpeedUpFree.Resources;

namespace PCSpeedUp
{
    public class ProblemsRestorer
    {
        private BackgroundWorker _worker;
        private DoWorkEventArgs _dwea;
        /// <summary>
        /// Identifies which stored restore set the deleted records belong to.
        /// </summary>
        private string _restorationPoint;

        public ProblemsRestorer(BackgroundWorker worker, DoWorkEventArgs dwea, string restorationPoint)
        {
            _worker = worker;
            _dwea = dwea;
            _restorationPoint = restorationPoint;
        }

        public void RestoreProblems(ObservableCollection<RegistryProblem> collection)
        {
            try
            {
                // Unlike fixing, every item is restored regardless of selection; an empty
                // collection never reaches the division.
                int maxValue = collection.Count;
                int i = 0;

                foreach (RegistryProblem problem in collection)
                {
                    try
                    {
                        RestoreRegistryProblem(problem);
                    }
                    catch (Exception ex) { Logger.Instance.LogException(ex); }
                    finally
                    {
                        _worker.ReportProgress(++i * 100 / maxValue);
                    }
                }
            }
            catch (Exception ex) { Logger.Instance.LogAndReportException(ex); }
        }

        private void RestoreRegistryProblem(RegistryProblem problem)
        {
            try
            {
                switch (problem.Action)
                {
                    // Each case applies the inverse of the action that ProblemsFixer performed.
                    case RegistryProblem.ActionType.CreateValue:
                        RegistryHelper.DeleteValue(problem);
                        break;
                    case RegistryProblem.ActionType.ChangeValue:
                        // Swaps Value and OldValue so that ChangeValue writes the earlier value
                        // back. The swap remains on the object afterwards.
                        object value = problem.Value;
                        problem.Value = problem.OldValue;
                        problem.OldValue = value;
                        RegistryHelper.ChangeValue(problem);
                        break;
                    case RegistryProblem.ActionType.DeleteValue:
                        // The deleted value is recreated from OldValue; Value is overwritten with
                        // it.
                        problem.Value = problem.OldValue;
                        RegistryHelper.CreateValue(problem);
                        break;
                    case RegistryProblem.ActionType.DeleteKey:
                        RegistryHelper.CreateKey(problem);
                        break;
                    default:
                        break;
                }

                // Reached only when the inverse call does not throw, so the database record is
                // removed only after a successful restore.
                problem.Status = StringLangs.Fixed;
                Database.DB.DeleteRegistryProblem("RESTORE", problem, _restorationPoint);
            }
            catch (Exception ex)
            {
                Logger.Instance.LogException(ex);
                problem.Status = StringLangs.Failed;
            }
        }
    }
}
