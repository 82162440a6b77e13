// A stand-in for Unity's engine, not the engine: a transform holds a position and its axes.
namespace UnityEngine
{
    public class Transform
    {
        public Vector3 position;
        /// <summary>
        /// Setting forward here leaves right unchanged; in Unity both follow the rotation.
        /// </summary>
        public Vector3 forward = new Vector3(0, 0, 1);
        public Vector3 right = new Vector3(1, 0, 0);
    }
}
