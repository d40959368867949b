using System.ComponentModel;

namespace GALNOTIA
{
    /// <summary>
    /// Gives a window an AsyncOperation bound to the thread that creates it, so that work raised
    /// on feed threads can be posted back to the window's own thread.
    /// </summary>
    public static class AsyncHelper
    {
        public static AsyncOperation CreateOperation()
        {
            return AsyncOperationManager.CreateOperation(null);
        }
    }
}
