/*
 * A service start setting with the user's answer, kept under the SERVICE category.
 */
namespace PCSpeedUp
{
    public class ServiceProblem : RegistryProblem
    {
        public bool? IsNeeded { get; set; }
        public int QuestionCategory { get; set; }
        public int SafetyLevel { get; set; }
    }
}
