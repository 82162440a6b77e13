// A stand-in for Unity's engine, not the engine: rays against the spheres that a scene places here.
namespace UnityEngine
{
    using System.Collections.Generic;

    public static class Physics
    {
        private struct Sphere
        {
            public Vector3 centre;
            public float radius;
            public int layer;
        }

        private static readonly List<Sphere> spheres = new List<Sphere>();

        public static void AddSphere(Vector3 centre, float radius, int layer)
        {
            spheres.Add(new Sphere { centre = centre, radius = radius, layer = layer });
        }

        public static void ClearSpheres()
        {
            spheres.Clear();
        }

        /// <summary>True if the ray meets a sphere on a layer in the mask within maxDistance.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            float dd = direction.x * direction.x + direction.y * direction.y + direction.z * direction.z;
            if (dd == 0)
                return false;
            foreach (var s in spheres)
            {
                if (((1 << s.layer) & layerMask) == 0)
                    continue;
                float mx = origin.x - s.centre.x, my = origin.y - s.centre.y, mz = origin.z - s.centre.z;
                float b = (mx * direction.x + my * direction.y + mz * direction.z) / dd;
                float c = (mx * mx + my * my + mz * mz - s.radius * s.radius) / dd;
                float discriminant = b * b - c;
                if (discriminant < 0)
                    continue;
                // distance along the ray to where it enters the sphere; a ray that starts inside does not hit
                float t = (-b - (float)System.Math.Sqrt(discriminant)) * (float)System.Math.Sqrt(dd);
                if (t >= 0 && t <= maxDistance)
                    return true;
            }
            return false;
        }
    }
}
