/*
 * A singleton with nothing to set up that forwards typed loads by path to Resources.Load.
 */
using UnityEngine;
using PelbeLor.Library.Unity;

namespace PelbeLor
{
    public class ResourceManager : TMonoSingleton<ResourceManager>
    {
        public override void Initialize()
        {
        }

        public T Load<T>(string path) where T : Object
        {
            return Resources.Load<T>(path);
        }
    }
}
