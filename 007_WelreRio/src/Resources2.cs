using System.Runtime.CompilerServices;
using System.Security.Cryptography;


public class Resources2
{
    public Resources2()
    {

    }

    public static string Decode(string v)
    {
        int length = v.Length;
        char[] chars = new char[length];
        for (int i = 0; i < chars.Length; i++)
        {
            char c = v[i];
            byte b1 = (byte)(c ^ (length - i));
            byte b2 = (byte)((c >> 8) ^ i);
            chars[i] = (char)((((int)b2) << 8) | ((int)b1));
        }
        return string.Intern(new string(chars));
    }

    // Stand-in for the hidden-string lookup ww that the tree lacks: it decodes nothing and gives back
    // its key itself, so equal keys stay equal.
    public static string ww(string v)
    {
        return v;
    }

    // Stand-ins for the hidden string table and readers that the tree lacks: they decode nothing and
    // give back a stable text built from the key ("S" + index, "G" + key, "L" + key), so equal keys stay equal.
    public static readonly HiddenStringTable StringTable = new HiddenStringTable();

    public static string GetString(string key)
    {
        return "G" + key;
    }

    public static string ReadLatinString(string key)
    {
        return "L" + key;
    }

    public class HiddenStringTable
    {
        public string this[int index]
        {
            get { return "S" + index; }
        }
    }
}
