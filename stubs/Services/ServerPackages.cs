// Stand-ins for the server packages: the lockstep server client (only its namespace is used) and
// the web kit's protected numbers lfloat (a + b·x) and qfloat (a + b·x + c·x²).
namespace LockstepServerPackage
{
    internal static class LockstepServer
    {
    }
}

namespace hg.ApiWebKit.extensions
{
    public struct lfloat
    {
        public float a, b;

        public lfloat(float a, float b)
        {
            this.a = a;
            this.b = b;
        }

        public float Evaluate(float x) { return a + b * x; }
    }

    public struct qfloat
    {
        public float a, b, c;

        public qfloat(float a, float b, float c)
        {
            this.a = a;
            this.b = b;
            this.c = c;
        }

        // Keeps a and b.
        public static explicit operator lfloat(qfloat q) { return new lfloat(q.a, q.b); }
    }
}
