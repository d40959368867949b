namespace GALNOTIA
{
    /// <summary>
    /// Something that holds a set of expert advisors by name: a chart and the consensus report
    /// that runs over the chart's advisors.
    /// </summary>
    public interface IExpertAdvisorClient
    {
        void ClearExpertAdvisors();
        void AddExpertAdvisor(ExpertAdvisor ea);
        bool FindExpertAdvisor(string name);
    }
}
