// Stand-in for UnityEngine.ResourceManagement.AsyncOperations.AsyncOperationStatus (Addressables).
namespace UnityEngine.ResourceManagement.AsyncOperations
{
    /// <summary>
    /// The same three values, in the same order, as Addressables.
    /// </summary>
    public enum AsyncOperationStatus
    {
        None,
        Succeeded,
        Failed
    }
}
