/*
 * Keeps one GameObject named AUPHolder, made on the first GetInstance call and kept across scene
 * loads; later calls return the same script, and Dispatcher parents its own object under it.
 */
using UnityEngine;

namespace AUP
{
    //one object kept across scenes that holds the plugin objects
    public class AUPHolder : MonoBehaviour
    {
        private static AUPHolder instance = null;
        private static GameObject container = null;

        public static AUPHolder GetInstance()
        {
            if (instance == null)
            {
                container = new GameObject();
                container.name = "AUPHolder";
                instance = container.AddComponent(typeof(AUPHolder)) as AUPHolder;
                DontDestroyOnLoad(instance.gameObject);
            }
            return instance;
        }
    }
}
