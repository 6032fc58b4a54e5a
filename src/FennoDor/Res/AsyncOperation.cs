using UnityEngine;

namespace FennoDor.Res
{
#pragma warning disable 649
    /// <summary>
    /// Shares its name with UnityEngine.AsyncOperation; inside FennoDor.Res this type is the one
    /// that resolves.
    /// </summary>
    public class AsyncOperation
    {

        public bool isDone
        {
            get;set;
        }

        public float progress
        {
            get; set;
        }
    }
#pragma warning restore 649

}
