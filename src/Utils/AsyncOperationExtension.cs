/*
 * Lets code await a Unity AsyncOperation: the completed event sets the result of a
 * TaskCompletionSource, and awaiting uses that task's awaiter, resuming once the operation
 * finishes.
 */
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using UnityEngine.Networking;
using UnityEngine;

namespace Utils
{
    public static class AsyncOperationExtension
    {
        public static TaskAwaiter GetAwaiter(this AsyncOperation operation)
        {
            var tcs = new TaskCompletionSource<object>();
            operation.completed += obj =>
                                   {
                                       tcs.SetResult(null);
                                   };
            return ((Task)tcs.Task).GetAwaiter();
        }
    }
}
