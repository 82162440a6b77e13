// A stand-in for Unity's engine, not the engine: a transform holds a position and its axes.
namespace UnityEngine
{
    public class Transform
    {
        public Vector3 position;
        public Vector3 forward = new Vector3(0, 0, 1);
        public Vector3 right = new Vector3(1, 0, 0);

        /// <summary>Turns a local direction into world space through the transform's axes.</summary>
        public Vector3 TransformVector(Vector3 v)
        {
            // up = forward x right, as Unity's axes are laid out
            var up = new Vector3(forward.y * right.z - forward.z * right.y,
                                 forward.z * right.x - forward.x * right.z,
                                 forward.x * right.y - forward.y * right.x);
            return right * v.x + up * v.y + forward * v.z;
        }
    }
}
