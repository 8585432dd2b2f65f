namespace TordeVik.TaskHandler
{
    /// <summary>
    /// Task handler.
    /// </summary>
    /// <typeparam name="T">What the task is run with</typeparam>
    public interface ITaskHandler<T>
    {
        /// <summary>
        /// Run the task.
        /// </summary>
        /// <param name="obj">What the task is run with</param>
        /// <returns>Task running or not</returns>
        bool Run(T obj);
    }
}
