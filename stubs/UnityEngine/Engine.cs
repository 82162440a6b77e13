// A stand-in for Unity's engine, not the engine: the random numbers, maths, colours, logging,
// frame time and script base class that the scripts call; nothing is drawn.
namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        /// <summary>An int from min up to max, max excluded.</summary>
        public static int Range(int min, int max)
        {
            return max > min ? random.Next(min, max) : min;
        }

        public static float Range(float min, float max)
        {
            return min + (float)random.NextDouble() * (max - min);
        }

        /// <summary>A random point in the unit disc.</summary>
        public static Vector2 insideUnitCircle
        {
            get
            {
                double angle = random.NextDouble() * 2 * System.Math.PI, radius = System.Math.Sqrt(random.NextDouble());
                return new Vector2((float)(radius * System.Math.Cos(angle)), (float)(radius * System.Math.Sin(angle)));
            }
        }
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max)
        {
            if (value < min)
                return min;
            return value > max ? max : value;
        }

        public static float Min(float a, float b)
        {
            return a < b ? a : b;
        }
    }

    public struct Color
    {
        public readonly float r, g, b;

        public Color(float r, float g, float b)
        {
            this.r = r;
            this.g = g;
            this.b = b;
        }

        public static Color yellow { get { return new Color(1, 0.92f, 0.016f); } }
        public static Color red { get { return new Color(1, 0, 0); } }
        public static Color blue { get { return new Color(0, 0, 1); } }
        public static Color green { get { return new Color(0, 1, 0); } }
        public static Color white { get { return new Color(1, 1, 1); } }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            System.Console.WriteLine(message);
        }

        /// <summary>Writes the line that the engine would draw.</summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
            System.Console.WriteLine(string.Format(System.Globalization.CultureInfo.InvariantCulture,
                "DrawLine ({0}, {1}, {2}) to ({3}, {4}, {5}) colour RGB({6}, {7}, {8})",
                start.x, start.y, start.z, end.x, end.y, end.z, color.r, color.g, color.b));
        }
    }

    public static class Time
    {
        /// <summary>Seconds since the last frame, set by whoever plays the engine's part.</summary>
        public static float deltaTime { get; set; }
    }

    public class MonoBehaviour
    {
    }
}
