using UnityEngine;

/// <summary>
/// Packs replay samples into few bytes: a rotation into one int ("smallest three": the index of
/// the largest component in 2 bits and the other three in 10 bits each) and inputs into a byte
/// each (0..1 unsigned, -1..1 signed). Four bytes make one int.
/// </summary>
public static class DataCompressor
{
    const float range = 0.70710678f; // the three smaller components lie in [-1/sqrt2, 1/sqrt2]

    public static int Compress(Quaternion q)
    {
        float[] c = { q.x, q.y, q.z, q.w };
        int largest = 0;
        for (int i = 1; i < 4; i++)
        {
            if (Mathf.Abs(c[i]) > Mathf.Abs(c[largest]))
            {
                largest = i;
            }
        }

        // q and -q are the same rotation, so the dropped component is made positive.
        float sign = c[largest] < 0 ? -1f : 1f;
        int result = largest << 30;
        int shift = 20;
        for (int i = 0; i < 4; i++)
        {
            if (i == largest)
            {
                continue;
            }
            float v = Mathf.Clamp(c[i] * sign, -range, range);
            int bits = Mathf.RoundToInt((v / range * 0.5f + 0.5f) * 1023f);
            result |= (bits & 1023) << shift;
            shift -= 10;
        }
        return result;
    }

    public static Quaternion DecompressQuaternion(int val)
    {
        int largest = (val >> 30) & 3;
        float[] c = new float[4];
        float sum = 0;
        int shift = 20;
        for (int i = 0; i < 4; i++)
        {
            if (i == largest)
            {
                continue;
            }
            int bits = (val >> shift) & 1023;
            c[i] = ((bits / 1023f) - 0.5f) * 2f * range;
            sum += c[i] * c[i];
            shift -= 10;
        }
        c[largest] = Mathf.Sqrt(Mathf.Max(0f, 1f - sum));
        return new Quaternion(c[0], c[1], c[2], c[3]);
    }

    /// <summary> 0..1 to a byte. </summary>
    public static byte Compress(float v)
    {
        return (byte)Mathf.RoundToInt(Mathf.Clamp01(v) * 255f);
    }

    public static float DecompressFloat(byte b)
    {
        return b / 255f;
    }

    /// <summary> -1..1 to a byte; 254 steps so that 0 comes back exactly. </summary>
    public static byte CompressS(float v)
    {
        return (byte)Mathf.RoundToInt((Mathf.Clamp(v, -1f, 1f) + 1f) * 127f);
    }

    public static float DecompressSFloat(byte b)
    {
        return Mathf.Clamp(b / 127f - 1f, -1f, 1f);
    }

    public static int MakeInt(byte a, byte b, byte c, byte d)
    {
        return a | (b << 8) | (c << 16) | (d << 24);
    }

    public static void DecodeFromInt(int val, out byte a, out byte b, out byte c, out byte d)
    {
        a = (byte)(val & 0xFF);
        b = (byte)((val >> 8) & 0xFF);
        c = (byte)((val >> 16) & 0xFF);
        d = (byte)((val >> 24) & 0xFF);
    }
}
