/*
 * Wraps a Unity Vector3 so its components can be read and written as culture-invariant strings.
 * The string constructor, the component setters and Convert all parse with the invariant culture.
 * ToString writes the four-decimal components inside parentheses, so Convert can read back what
 * ToString produces, rounded to four decimals.
 */
using System.Globalization;
using UnityEngine;

public class CVector3
{
    private Vector3 vector;

    public CVector3()
    {
        vector = new Vector3();
    }

    public CVector3(Vector3 vector)
    {
        this.vector = vector;
    }

    public CVector3(float x, float y, float z)
    {
        vector = new Vector3(x, y, z);
    }

    public CVector3(string x, string y, string z)
    {
        vector = new Vector3(float.Parse(x, CultureInfo.InvariantCulture), float.Parse(y, CultureInfo.InvariantCulture), float.Parse(z, CultureInfo.InvariantCulture));
    }

    public string x
    {
        // Rounds to four decimals with a dot separator, so 1.23456f reads back as "1.2346".
        get { return vector.x.ToString("f4", CultureInfo.InvariantCulture); }
        // float.Parse throws on text that is not a number, and the vector is then left unchanged.
        set { vector.x = float.Parse(value, CultureInfo.InvariantCulture); }
    }

    public string y
    {
        get { return vector.y.ToString("f4", CultureInfo.InvariantCulture); }
        set { vector.y = float.Parse(value, CultureInfo.InvariantCulture); }
    }

    public string z
    {
        get { return vector.z.ToString("f4", CultureInfo.InvariantCulture); }
        set { vector.z = float.Parse(value, CultureInfo.InvariantCulture); }
    }

    public Vector3 GetVector()
    {
        return vector;
    }

    public void SetVector(Vector3 vector)
    {
        this.vector = vector;
    }

    public override string ToString()
    {
        return string.Format("({0},{1},{2})", x, y, z);
    }

    /// <summary>
    /// Uses Unity's own Vector3 formatting, not the four-decimal invariant component strings above.
    /// </summary>
    public string ToString(string format)
    {
        return GetVector().ToString(format);
    }

    public static CVector3 Convert(string value)
    {
        // Expects exactly the ToString shape: it drops the first and last characters and takes the
        // first three comma parts, so "(1.0000,2.0000,3.0000)" yields (1,2,3).
        value = value.Remove(0, 1);
        value = value.Remove(value.Length - 1, 1);
        string[] strings = value.Split(',');
        return new CVector3(strings[0], strings[1], strings[2]);
    }
}
