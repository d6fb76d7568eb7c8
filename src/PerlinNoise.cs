/// <summary>
/// Seeded 2D gradient (Perlin) noise. The same seed gives the same noise on every client: the
/// permutation is shuffled by its own integer generator, not by a runtime's Random.
/// </summary>
public class PerlinNoise
{
    private const int tableSize = 256;

    /// <summary>
    /// The permutation twice over, so lookups of index + 1 need no wrap.
    /// </summary>
    private readonly int[] perm = new int[tableSize * 2];

    public PerlinNoise(int seed)
    {
        int[] p = new int[tableSize];
        for (int i = 0; i < tableSize; i++)
        {
            p[i] = i;
        }

        // Fisher-Yates shuffle driven by a xorshift generator seeded from seed.
        uint state = unchecked((uint)seed * 2654435761u + 0x9e3779b9u);
        if (state == 0)
        {
            state = 1;
        }
        for (int i = tableSize - 1; i > 0; i--)
        {
            state ^= state << 13;
            state ^= state >> 17;
            state ^= state << 5;
            int j = (int)(state % (uint)(i + 1));
            int tmp = p[i];
            p[i] = p[j];
            p[j] = tmp;
        }

        for (int i = 0; i < tableSize * 2; i++)
        {
            perm[i] = p[i % tableSize];
        }
    }

    /// <summary>
    /// Noise at (x, y), in about -1 to 1, smooth in both directions and 0 at whole-number points.
    /// </summary>
    public float noise2(float x, float y)
    {
        int xFloor = fastFloor(x);
        int yFloor = fastFloor(y);
        int xi = xFloor & (tableSize - 1);
        int yi = yFloor & (tableSize - 1);
        float xf = x - xFloor;
        float yf = y - yFloor;

        float u = fade(xf);
        float v = fade(yf);

        int aa = perm[perm[xi] + yi];
        int ab = perm[perm[xi] + yi + 1];
        int ba = perm[perm[xi + 1] + yi];
        int bb = perm[perm[xi + 1] + yi + 1];

        float x1 = lerp(grad(aa, xf, yf), grad(ba, xf - 1f, yf), u);
        float x2 = lerp(grad(ab, xf, yf - 1f), grad(bb, xf - 1f, yf - 1f), u);
        return lerp(x1, x2, v);
    }

    private static int fastFloor(float value)
    {
        int i = (int)value;
        return value < i ? i - 1 : i;
    }

    /// <summary>
    /// 6t^5 - 15t^4 + 10t^3: eases 0..1 with zero first and second derivative at both ends.
    /// </summary>
    private static float fade(float t)
    {
        return t * t * t * (t * (t * 6f - 15f) + 10f);
    }

    private static float lerp(float a, float b, float t)
    {
        return a + t * (b - a);
    }

    /// <summary>
    /// Dot product of (x, y) with one of eight gradients picked by hash: the four diagonals and
    /// the four axes.
    /// </summary>
    private static float grad(int hash, float x, float y)
    {
        switch (hash & 7)
        {
            case 0: return x + y;
            case 1: return -x + y;
            case 2: return x - y;
            case 3: return -x - y;
            case 4: return x;
            case 5: return -x;
            case 6: return y;
            default: return -y;
        }
    }
}
